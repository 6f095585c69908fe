// Stand-in for UnityEngine.WaitForSecondsRealtime: waits in unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float waitUntilTime = -1f;
        public float waitTime { get; set; }
        public override bool keepWaiting
        {
            get
            {
                if (waitUntilTime < 0f) waitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < waitUntilTime - 0.00001f;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() { waitUntilTime = -1f; }
    }
}
