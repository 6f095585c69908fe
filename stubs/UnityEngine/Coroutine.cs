// Stand-in for UnityEngine.Coroutine: a running coroutine, stepped by UnityStub.Engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // what the coroutine waits for
        internal int waitKind;          // see UnityStub.Engine (WaitNextFrame, WaitTime, ...)
        internal double waitUntil;      // WaitTime: Time.time to reach
        internal int readyFrame;        // not resumed before this frame
        internal object waitObject;     // Coroutine, AsyncOperation or CustomYieldInstruction

        internal Coroutine() { }
    }
}
