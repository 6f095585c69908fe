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
        /// <summary>
        /// Fixed here, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static string version { get { return Engine.Version; } }
        public static bool isPlaying { get { return true; } }

        public static event Action quitting;

        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            Engine.Log.WriteLine("Application.Quit");
            Engine.Quit();
            Action q = quitting;
            if (q != null) q();
        }
        /// <summary>
        /// Only logged here; Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log.WriteLine("Application.OpenURL " + url); }
    }
}
