// Stand-in for UnityEngine.Time: simulated frame clock kept by UnityStub.Engine.
using UnityStub;

namespace UnityEngine
{
    public class Time
    {
        public static float time { get { return (float)(Engine.inFixedStep ? Engine.fixedTime : Engine.time); } }
        public static float deltaTime { get { return Engine.inFixedStep ? Engine.fixedDelta : Engine.deltaTime; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
        public static float fixedTime { get { return (float)Engine.fixedTime; } }
        public static float maximumDeltaTime { get { return Engine.maximumDeltaTime; } set { Engine.maximumDeltaTime = value; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value < 0 ? 0 : value; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }
}
