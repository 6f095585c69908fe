// Stand-in helper (not Unity API): hashes collider-pair keys (two instance ids in a long) so neighbouring ids spread out.
using System.Collections.Generic;

namespace UnityStub
{
    internal sealed class PairKeyComparer : IEqualityComparer<long>
    {
        public static readonly PairKeyComparer Instance = new PairKeyComparer();

        public bool Equals(long x, long y) { return x == y; }

        public int GetHashCode(long key)
        {
            ulong h = (ulong)key * 0x9E3779B97F4A7C15UL;
            return (int)(h >> 32) ^ (int)h;
        }
    }
}
