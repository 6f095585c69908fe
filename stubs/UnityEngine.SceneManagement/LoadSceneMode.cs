// Stand-in for UnityEngine.SceneManagement.LoadSceneMode: replace or add to the loaded scene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
}
