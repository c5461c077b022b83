// Stand-in for UnityEngine's Random (no Unity here): only the members the game's scripts and the other stand-ins call.
using System;

namespace UnityEngine
{
    public static class Random
    {
        // Seeded from the clock; InitState replaces it so that a seed makes a run repeatable.
        private static System.Random rng = new System.Random((int)(DateTime.UtcNow.Ticks & 0x7fffffff));

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // A number in [0, 1).
        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }

        // min <= result < max; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return rng.Next(min, max);
        }

        // Uniform between min and max.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // Uniform inside the disc of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                float radius = MathF.Sqrt(value);
                float angle = value * 2f * MathF.PI;
                return new Vector2(radius * MathF.Cos(angle), radius * MathF.Sin(angle));
            }
        }
    }
}
