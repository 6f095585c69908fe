// Stand-in helper (not Unity API): compares by reference, so destroyed objects (which equal null) still key dictionaries.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityStub
{
    internal sealed class ReferenceComparer<T> : IEqualityComparer<T> where T : class
    {
        public static readonly ReferenceComparer<T> Instance = new ReferenceComparer<T>();

        public bool Equals(T x, T y) { return ReferenceEquals(x, y); }

        public int GetHashCode(T obj) { return RuntimeHelpers.GetHashCode(obj); }
    }
}
