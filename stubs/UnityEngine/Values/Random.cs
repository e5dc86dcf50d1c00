// Stand-in for Unity's API (values): only the members the game's scripts call; not Unity's code.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        // The stand-in's hook: a fixed seed for repeatable runs (tests).
        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Max is exclusive; if max <= min, min is returned.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return rng.Next(minInclusive, maxExclusive);
        }

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static float value => (float)(rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));
    }
}
