// Stand-in for UnityEngine.WaitWhile: waits while the predicate is true.
using System;

namespace UnityEngine
{
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting { get { return predicate(); } }
    }
}
