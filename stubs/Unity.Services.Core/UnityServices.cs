// Stand-in for Unity.Services.Core.UnityServices: initialising the Gaming Services completes at once and contacts nothing.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        static UnityServices()
        {
            UnityStub.Engine.Resetting += () => State = ServicesInitializationState.Uninitialized;
        }

        public static ServicesInitializationState State { get; private set; } = ServicesInitializationState.Uninitialized;

        public static Task InitializeAsync()
        {
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }
}
