// Stand-in for UnityEngine.AsyncOperation: an operation that completes at a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;
        internal bool done;
        internal float progressValue;

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : progressValue; } }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            if (done) return;
            done = true;
            progressValue = 1f;
            Action<AsyncOperation> h = completedHandlers;
            completedHandlers = null;
            if (h != null)
            {
                try { h(this); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
