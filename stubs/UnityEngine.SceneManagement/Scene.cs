// Stand-in for UnityEngine.SceneManagement.Scene: a scene by name and build index.
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        internal int index;

        internal Scene(string name, int index) { sceneName = name; this.index = index; }

        public string name { get { return sceneName; } }
        public string path { get { return sceneName == null ? "" : "Assets/Scenes/" + sceneName + ".unity"; } }
        /// <summary>
        /// Only the active scene counts as loaded; in Unity, scenes loaded additively are loaded
        /// too.
        /// </summary>
        public bool isLoaded { get { return sceneName != null && sceneName == Engine.activeSceneName; } }
        public bool IsValid() { return sceneName != null; }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.sceneName == rhs.sceneName; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.sceneName != rhs.sceneName; }
        public override bool Equals(object other) { return other is Scene && (Scene)other == this; }
        public override int GetHashCode() { return sceneName == null ? 0 : sceneName.GetHashCode(); }
    }
}
