// List helpers by reference: UnityEngine.Object's Equals makes destroyed objects equal to each other.
using System.Collections.Generic;

namespace UnityStub
{
    internal static class Lists
    {
        internal static bool RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i < 0) return false;
            list.RemoveAt(i);
            return true;
        }
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }
        internal static bool ContainsRef<T>(List<T> list, T item) where T : class { return IndexOfRef(list, item) >= 0; }
    }
}
