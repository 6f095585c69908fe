// Stand-in for UnityEngine.Time: simulated frame clock kept by UnityStub.Engine.
using UnityStub;

namespace UnityEngine
{
    public class Time
    {
        public static float time { get { return (float)(Engine.inFixedStep ? Engine.fixedTime : Engine.time); } }
        public static double timeAsDouble { get { return Engine.inFixedStep ? Engine.fixedTime : Engine.time; } }
        public static float deltaTime { get { return Engine.inFixedStep ? Engine.fixedDelta : Engine.deltaTime; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static double unscaledTimeAsDouble { get { return Engine.unscaledTime; } }
        public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return Engine.deltaTime; } }
        public static float fixedTime { get { return (float)Engine.fixedTime; } }
        public static double fixedTimeAsDouble { get { return Engine.fixedTime; } }
        public static float fixedUnscaledTime { get { return (float)Engine.fixedTime; } }
        public static float fixedUnscaledDeltaTime { get { return Engine.fixedDelta; } }
        public static float fixedDeltaTime { get { return Engine.fixedDelta; } set { Engine.fixedDelta = value; } }
        public static float maximumDeltaTime { get { return Engine.maximumDeltaTime; } set { Engine.maximumDeltaTime = value; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value < 0 ? 0 : value; } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static int renderedFrameCount { get { return Engine.frameCount; } }
        public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
        public static double realtimeSinceStartupAsDouble { get { return Engine.unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
        public static double timeSinceLevelLoadAsDouble { get { return Engine.time - Engine.levelLoadTime; } }
        public static bool inFixedTimeStep { get { return Engine.inFixedStep; } }
        public static int captureFramerate { get; set; }
        public static float captureDeltaTime { get; set; }
        public static float maximumParticleDeltaTime { get; set; } = 0.03f;
    }
}
