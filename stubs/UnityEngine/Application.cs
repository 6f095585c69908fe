// Stand-in for UnityEngine.Application: paths under UnityStub.Engine.DataPath, platform WindowsEditor, version, Quit and OpenURL logged.
using System;
using System.IO;
using UnityStub;

namespace UnityEngine
{
    public class Application
    {
        static string Dir(string path) { Directory.CreateDirectory(path); return path; }

        public static string persistentDataPath { get { return Dir(Engine.DataPath); } }
        public static string dataPath { get { return Dir(Path.Combine(Engine.DataPath, "Data")); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Dir(Path.Combine(Engine.DataPath, "Temp")); } }
        public static string consoleLogPath { get { return Path.Combine(Engine.DataPath, "Player.log"); } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static string version { get { return Engine.Version; } }
        public static string unityVersion { get { return "2022.3.0f1"; } }
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string identifier { get { return "com." + companyName + "." + productName; } }
        public static string buildGUID { get { return ""; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool isBatchMode { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool genuine { get { return true; } }
        public static bool genuineCheckAvailable { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string absoluteURL { get { return ""; } }

        public static event Action quitting;
        public static event Action<bool> focusChanged;

        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            Engine.Log.WriteLine("Application.Quit");
            Engine.Quit();
            Action q = quitting;
            if (q != null) q();
        }
        public static void OpenURL(string url) { Engine.Log.WriteLine("Application.OpenURL " + url); }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.HasScene(levelName); }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < Engine.SceneNames.Count; }
    }
}
