// Stand-in for the Unity engine's random numbers (UnityEngine.Random): a fixed seed so that runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        const int Seed = 12345;
        static System.Random rng = new System.Random(Seed);

        // 0..1, both ends included
        public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // min and max included
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max excluded; with min > max the range is (max, min]
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return rng.Next(min, max);
            return rng.Next(max + 1, min + 1);
        }

        public static float RandomRange(float min, float max) { return Range(min, max); }
    }
}
