// The Player's part of a run: the save folder, the start (loader scene, frames until the main scene
// is up), the typed commands and the end (pause and quit, as a phone would). Program and tests use it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
    /// <summary>The save folder: the given one, else $GAME_SAVE_DIR, else the user's data folder.</summary>
    public static string SaveFolder(string given)
    {
        return given ?? Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MergeTrack");
    }

    /// <summary>Starts the game with its save in the folder: the loader scene, then frames until the
    /// main scene is up and its UI has run its 1-second loops twice (counters and buttons filled).</summary>
    public static void Start(string saveFolder)
    {
        Engine.Reset();
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Scenes.Register();
        Engine.LoadScene("SceneManager");
        for (int i = 0; i < 600 && Engine.SceneName != "MainScene"; i++)
        {
            Engine.Step();
        }
        Engine.RunSeconds(2.5f);
    }

    /// <summary>The live object at a path ("Root/Child/...", "#n" picks the n-th of that path in the
    /// screen's order), active ones first; null when none.</summary>
    public static GameObject Find(string path)
    {
        int hash = path.LastIndexOf('#');
        int n = hash > 0 && int.TryParse(path.Substring(hash + 1), out int k) ? k : 1;
        path = n > 1 || path.EndsWith("#1") ? path.Substring(0, hash) : path;
        return Engine.Roots().SelectMany(Tree).Where(g => Engine.PathOf(g) == path).OrderBy(g => g.activeInHierarchy ? 0 : 1).Skip(n - 1).FirstOrDefault();
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        return new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
    }

    /// <summary>Runs one typed command; false when the run should end (quit).</summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "tap" when words.Length == 2:
                Act(words[1], go => Engine.Tap(go));
                break;
            case "type" when words.Length >= 2:
                Act(words[1], go => Type(go, string.Join(" ", words.Skip(2))));
                break;
            case "drag" when words.Length == 3:
                Act(words[1], from => Act(words[2], to => Engine.DragObjects(from, to)));
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
                Engine.Key(key);
                break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.RunSeconds(seconds);
                break;
            case "screen":
                break;
            case "quit":
                return false;
            default:
                Console.Error.WriteLine("commands: tap PATH | type PATH TEXT | drag FROM TO | key NAME | wait SECONDS | screen | quit");
                break;
        }
        return !Engine.QuitRequested;
    }

    static void Act(string path, Action<GameObject> act)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Console.Error.WriteLine("no object " + path);
            return;
        }
        act(go);
    }

    /// <summary>Types a text into an input field (its text, value-changed and end-edit events), then a frame runs.</summary>
    static void Type(GameObject go, string text)
    {
        if (!UnityEngine.UI.UIHost.Type(go, text))
        {
            Console.Error.WriteLine("no input field " + Engine.PathOf(go));
            return;
        }
        Engine.Step();
    }

    /// <summary>The phone leaves the game: pause, then quit (the game saves). The app's process ends
    /// with it, so the SDK's static events forget the game's handlers (for runs in one process: tests).</summary>
    public static void Stop()
    {
        Engine.Pause(true);
        Engine.Quit();
        foreach (Type t in new[] { typeof(BELNERENIronSourceManager), typeof(IronSourceEvents), typeof(BELNERENPurchaseUtils) })
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                f.SetValue(null, null);
            }
        }
    }
}
