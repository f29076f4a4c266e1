// Stand-in for Unity's Random (UnityEngine.CoreModule): seedable xorshift128 generator, repeatable runs.
namespace UnityEngine
{
    public static class Random
    {
        public struct State
        {
            [SerializeField] internal uint s0, s1, s2, s3;
        }

        /// <summary>
        /// The generator starts from seed 0 here, so every run gives the same sequence even when
        /// InitState is never called. Unity instead seeds its generator from an arbitrary value at
        /// startup.
        /// </summary>
        static State st = Seeded(0);
        static int currentSeed;

        static State Seeded(int seed)
        {
            // Expand the seed into four non-zero words with a simple multiplicative scramble.
            State s;
            uint x = (uint)seed;
            s.s0 = x;
            s.s1 = x = 1812433253u * x + 1u;
            s.s2 = x = 1812433253u * x + 1u;
            s.s3 = 1812433253u * x + 1u;
            if ((s.s0 | s.s1 | s.s2 | s.s3) == 0) s.s0 = 1;
            return s;
        }

        public static void InitState(int seed) { currentSeed = seed; st = Seeded(seed); }

        public static int seed
        {
            get => currentSeed;
            set => InitState(value);
        }

        static uint Next()
        {
            uint t = st.s0 ^ (st.s0 << 11);
            st.s0 = st.s1; st.s1 = st.s2; st.s2 = st.s3;
            st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
            return st.s3;
        }

        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min) return min - (int)(Next() % (uint)(min - max));
            return min + (int)(Next() % (uint)(max - min));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float a = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
    }
}
