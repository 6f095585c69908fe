// Stand-in for Unity.Services.Core.ServicesInitializationState: where the Unity Gaming Services setup stands.
namespace Unity.Services.Core
{
    public enum ServicesInitializationState
    {
        Uninitialized,
        Initializing,
        Initialized
    }
}
