// Stand-in for UnityEngine.Random: seeded pseudo-random numbers (seed reset by UnityStub.Engine.Reset).
using System;

namespace UnityEngine
{
    public class Random
    {
        [Serializable]
        public struct State { internal int seed; internal int count; }

        /// <summary>
        /// The starting seed is fixed, so every run repeats the same sequence. Unity seeds with a
        /// different value each run.
        /// </summary>
        static System.Random rng = new System.Random(12345);
        static int seed = 12345;
        static int count;

        public static void InitState(int newSeed) { seed = newSeed; count = 0; rng = new System.Random(newSeed); }
        public static State state
        {
            get { State s; s.seed = seed; s.count = count; return s; }
            set { InitState(value.seed); for (int i = 0; i < value.count; i++) Next(); }
        }
        static double Next() { count++; return rng.NextDouble(); }

        public static float value { get { return (float)Next(); } }
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)Next() * (maxInclusive - minInclusive); }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            int r = minInclusive + (int)(Next() * (maxExclusive - minInclusive));
            return r >= maxExclusive ? maxExclusive - 1 : r;
        }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
