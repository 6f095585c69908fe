// Stand-in for UnityEngine.SceneManagement.SceneManager: loads the scenes registered with UnityStub.Engine at the end of the frame.
using System;
using UnityStub;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        internal static Action<Scene, LoadSceneMode> loadedHandlers;

        internal static void RaiseLoaded(string name, LoadSceneMode mode)
        {
            Action<Scene, LoadSceneMode> h = loadedHandlers;
            if (h != null) h(new Scene(name, Engine.SceneIndex(name)), mode);
        }

        public static Scene GetActiveScene() { return new Scene(Engine.activeSceneName, Engine.activeSceneIndex); }
        public static Scene GetSceneByName(string name)
        {
            // Only the active scene can be found. Any other name gives an invalid scene, even one
            // loaded additively, whereas Unity finds every loaded scene.
            if (name == Engine.activeSceneName) return GetActiveScene();
            return new Scene(null, -1);
        }

        static string NameOf(int index)
        {
            string n = Engine.SceneName(index);
            if (n == null) Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + index);
            return n;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { if (Check(sceneName)) Engine.QueueLoad(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { string n = NameOf(sceneBuildIndex); if (n != null) Engine.QueueLoad(n, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Check(sceneName) ? Engine.QueueLoad(sceneName, mode) : null; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { string n = NameOf(sceneBuildIndex); return n == null ? null : Engine.QueueLoad(n, mode); }

        static bool Check(string sceneName)
        {
            if (Engine.HasScene(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }
    }
}
