// Stand-in helper (not Unity API): the fixed step's broad phase. The solid colliders' world bounds in a hash grid (one
// spanning many cells is kept in a list of its own); a query gives every collider whose bounds meet the box, once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStub
{
    internal sealed class ColliderGrid
    {
        const float Cell = 4f;
        /// <summary>A collider over more cells than this goes to the list of large ones.</summary>
        const int MaxCells = 64;

        readonly Dictionary<long, List<ColliderEntry>> cells = new Dictionary<long, List<ColliderEntry>>(PairKeyComparer.Instance);
        readonly List<ColliderEntry> large = new List<ColliderEntry>();
        readonly Stack<List<ColliderEntry>> spare = new Stack<List<ColliderEntry>>();
        int stamp;

        public void Clear()
        {
            foreach (List<ColliderEntry> list in cells.Values)
            {
                list.Clear();
                spare.Push(list);
            }
            cells.Clear();
            large.Clear();
        }

        public void Add(ColliderEntry e)
        {
            Range(e.lo, e.hi, out e.cellLo, out e.cellHi);
            e.large = Count(e.cellLo, e.cellHi) > MaxCells;
            if (e.large) { large.Add(e); return; }
            for (int x = e.cellLo.x; x <= e.cellHi.x; x++)
                for (int y = e.cellLo.y; y <= e.cellHi.y; y++)
                    for (int z = e.cellLo.z; z <= e.cellHi.z; z++)
                    {
                        long key = Key(x, y, z);
                        List<ColliderEntry> list;
                        if (!cells.TryGetValue(key, out list))
                        {
                            list = spare.Count > 0 ? spare.Pop() : new List<ColliderEntry>();
                            cells[key] = list;
                        }
                        list.Add(e);
                    }
        }

        /// <summary>After e's bounds changed: it moves to the cells they cover now.</summary>
        public void Moved(ColliderEntry e)
        {
            Vector3Int lo, hi;
            Range(e.lo, e.hi, out lo, out hi);
            if (lo == e.cellLo && hi == e.cellHi) return;
            if (e.large) large.Remove(e);
            else
                for (int x = e.cellLo.x; x <= e.cellHi.x; x++)
                    for (int y = e.cellLo.y; y <= e.cellHi.y; y++)
                        for (int z = e.cellLo.z; z <= e.cellHi.z; z++)
                        {
                            List<ColliderEntry> list;
                            if (cells.TryGetValue(Key(x, y, z), out list)) list.Remove(e);
                        }
            Add(e);
        }

        /// <summary>The colliders whose bounds meet lo..hi, each once, into found.</summary>
        public void Query(Vector3 lo, Vector3 hi, List<ColliderEntry> found)
        {
            found.Clear();
            stamp++;
            foreach (ColliderEntry e in large) Take(e, lo, hi, found);
            Vector3Int a, b;
            Range(lo, hi, out a, out b);
            if (Count(a, b) > cells.Count)
            {
                foreach (List<ColliderEntry> list in cells.Values)
                    foreach (ColliderEntry e in list) Take(e, lo, hi, found);
                return;
            }
            for (int x = a.x; x <= b.x; x++)
                for (int y = a.y; y <= b.y; y++)
                    for (int z = a.z; z <= b.z; z++)
                    {
                        List<ColliderEntry> list;
                        if (!cells.TryGetValue(Key(x, y, z), out list)) continue;
                        foreach (ColliderEntry e in list) Take(e, lo, hi, found);
                    }
        }

        void Take(ColliderEntry e, Vector3 lo, Vector3 hi, List<ColliderEntry> found)
        {
            if (e.stamp == stamp) return;
            e.stamp = stamp;
            if (e.lo.x > hi.x || e.hi.x < lo.x || e.lo.y > hi.y || e.hi.y < lo.y || e.lo.z > hi.z || e.hi.z < lo.z) return;
            found.Add(e);
        }

        static void Range(Vector3 lo, Vector3 hi, out Vector3Int a, out Vector3Int b)
        {
            a = new Vector3Int(Index(lo.x), Index(lo.y), Index(lo.z));
            b = new Vector3Int(Index(hi.x), Index(hi.y), Index(hi.z));
        }

        // Cells are counted within +-2^20 on each axis; farther (or NaN) bounds sit in the outermost ones.
        static int Index(float v)
        {
            float i = (float)Math.Floor(v / Cell);
            if (!(i > -1048575f)) return -1048575;
            if (i > 1048575f) return 1048575;
            return (int)i;
        }

        static long Count(Vector3Int a, Vector3Int b)
        {
            return (long)(b.x - a.x + 1) * (b.y - a.y + 1) * (b.z - a.z + 1);
        }

        static long Key(int x, int y, int z)
        {
            return ((long)(x & 0x1FFFFF) << 42) | ((long)(y & 0x1FFFFF) << 21) | (long)(z & 0x1FFFFF);
        }
    }
}
