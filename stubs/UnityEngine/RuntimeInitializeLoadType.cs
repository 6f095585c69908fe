// Stand-in for UnityEngine.RuntimeInitializeLoadType: when a RuntimeInitializeOnLoadMethod runs.
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4 }
}
