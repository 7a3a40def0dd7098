// What the Player-driven test classes share: a new player in a fresh save folder, typed commands, texts
// read through the game's Text, and the run's end as the app does (Player.Stop) after each test.
using System;
using System.IO;
using LitJson;
using UnityEngine.UI;
using Xunit;

public abstract class PlayerRun : IDisposable
{
    protected const string COINS = "UI_LOW(Activity)/Dps/_txtCurTotalCoin";
    protected const string CASH = "UI(Activity)/Top/Cash/Text";

    public void Dispose()
    {
        // Each test ends the run as the app does, so the next test's Player.Start begins from a
        // stopped player.
        Player.Stop();
    }

    protected static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
    }

    // Starts a new player, whose save (config_default.json) is first arranged when asked, and who has done
    // the first-in and free-vehicle guides (their masks take the field's presses; tests/JobsGuidesTests.cs
    // plays them); returns its folder.
    protected static string Start(Action<JsonData> arrange = null)
    {
        string folder = NewFolder();
        Directory.CreateDirectory(folder);
        if (arrange != null)
        {
            // The arranged save is written as mt.d0 before Player.Start, so the player loads it
            // instead of a new one.
            JsonData save = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Configs/config_default.json")));
            arrange(save);
            MTUtils.SaveJsonToFile(save, Path.Combine(folder, "mt.d0"), true);
        }
        Player.Start(folder);
        // Ended here because their masks would otherwise take the taps the tests send.
        UnityEngine.Object.FindObjectOfType<UIGuideFirstIn>().EndGuide();
        UnityEngine.Object.FindObjectOfType<UIGuideFreeAuto>().EndGuide();
        return folder;
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Player.Command(line);
        }
    }

    protected static string Text(string path)
    {
        return Player.Find(path).GetComponent<Text>().text;
    }

    protected static void Tap(string path)
    {
        // A wrong path fails here, naming the path, instead of as a tap on nothing.
        Assert.NotNull(Player.Find(path));
        Player.Command("tap " + path);
    }
}
