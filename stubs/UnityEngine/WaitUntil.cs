// Stand-in for UnityEngine.WaitUntil: waits until the predicate is true.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting { get { return !predicate(); } }
    }
}
