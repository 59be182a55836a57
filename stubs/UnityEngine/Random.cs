// Stand-in for Unity's Random (UnityEngine): a seedable xorshift128 generator with a saveable state.
using System;

namespace UnityEngine {
    public static class Random {
        [Serializable]
        public struct State { public uint s0, s1, s2, s3; }

        static State st;
        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed) {
            st.s0 = (uint)seed;
            st.s1 = st.s0 * 1812433253u + 1u;
            st.s2 = st.s1 * 1812433253u + 1u;
            st.s3 = st.s2 * 1812433253u + 1u;
        }

        static uint Next() {
            uint t = st.s0 ^ (st.s0 << 11);
            st.s0 = st.s1; st.s1 = st.s2; st.s2 = st.s3;
            return st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
        }

        public static float value => (Next() & 0x7FFFFF) / 8388607f;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) {
            if (min == max) return min;
            return min < max ? min + (int)(Next() % (uint)(max - min)) : min - (int)(Next() % (uint)(min - max));
        }
    }
}
