// Stand-in for UnityEngine.Random (Unity's engine is absent): random numbers over ranges, the same at every start.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random(0);

        internal static void Reset() { rng = new System.Random(0); }

        // In [0, 1], both ends included.
        private static float Value01() { return rng.Next(0, 16777217) / 16777216f; }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * Value01();
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
            if (minInclusive > maxExclusive) return minInclusive - rng.Next(0, minInclusive - maxExclusive);
            return minInclusive;
        }
    }
}
