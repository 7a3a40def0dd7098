// Stand-in for Unity's Application: the game's platform (Android), the folders the host sets, Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Japanese, Korean, Unknown }

    public static class Application
    {
        /// <summary>Where the game saves; the host sets it.</summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>The phone's language; the host may set it.</summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = 30;
        public static bool isPlaying { get { return true; } }

        /// <summary>Asks the host to end the run (Engine.QuitRequested).</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }
}
