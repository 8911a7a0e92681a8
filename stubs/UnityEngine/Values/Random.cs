// Working replacement for Unity's Random: a seeded xorshift128 generator with the ranges and shapes src draws.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] internal uint s0;
            [SerializeField] internal uint s1;
            [SerializeField] internal uint s2;
            [SerializeField] internal uint s3;
        }

        private static State current = Seeded(Environment.TickCount);
        private static readonly object randomLock = new object();

        private static State Seeded(int seed)
        {
            State state;
            state.s0 = (uint)seed;
            state.s1 = state.s0 * 1812433253u + 1u;
            state.s2 = state.s1 * 1812433253u + 1u;
            state.s3 = state.s2 * 1812433253u + 1u;
            return state;
        }

        public static State state
        {
            get
            {
                lock (randomLock)
                {
                    return current;
                }
            }
            set
            {
                lock (randomLock)
                {
                    current = value;
                }
            }
        }

        public static void InitState(int seed)
        {
            lock (randomLock)
            {
                current = Seeded(seed);
            }
        }

        private static uint NextUInt()
        {
            // This lock lets any thread draw numbers in this stub, whereas Unity throws when
            // Random is used off the main thread.
            lock (randomLock)
            {
                uint t = current.s0 ^ (current.s0 << 11);
                current.s0 = current.s1;
                current.s1 = current.s2;
                current.s2 = current.s3;
                current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
                return current.s3;
            }
        }

        // Inclusive of both 0 and 1.
        public static float value => (NextUInt() & 0x7FFFFF) / (float)0x7FFFFF;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (minInclusive < maxExclusive)
            {
                return minInclusive + (int)(NextUInt() % (uint)(maxExclusive - minInclusive));
            }
            return minInclusive - (int)(NextUInt() % (uint)(minInclusive - maxExclusive));
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 direction = onUnitSphere;
                return direction * (float)Math.Pow(value, 1.0 / 3.0);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float radius = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle), z);
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float radius = (float)Math.Sqrt(value);
                return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
            }
        }

        public static Quaternion rotation
        {
            get
            {
                float u1 = value;
                float u2 = Range(0f, 2f * Mathf.PI);
                float u3 = Range(0f, 2f * Mathf.PI);
                float a = (float)Math.Sqrt(1f - u1);
                float b = (float)Math.Sqrt(u1);
                return new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3));
            }
        }
    }
}
