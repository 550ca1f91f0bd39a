// Stand-in for the Unity engine: UnityEngine.Random over a seedable System.Random, written from the game's calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The engine's global random source. InitState(seed) reseeds it, so a run that calls
    /// InitState with the same seed draws the same sequence.
    /// </summary>
    public static class Random
    {
        private static readonly object gate = new object();
        private static System.Random generator = new System.Random();

        /// <summary>
        /// Restarts the sequence from seed.
        /// </summary>
        public static void InitState(int seed)
        {
            lock (gate)
            {
                generator = new System.Random(seed);
            }
        }

        /// <summary>
        /// A float in [0, 1], both ends included.
        /// </summary>
        public static float value
        {
            get
            {
                return (float)NextUnitInclusive();
            }
        }

        /// <summary>
        /// An int in [minInclusive, maxExclusive). Equal bounds give minInclusive; when max is
        /// below min the result lies in (maxExclusive, minInclusive].
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            lock (gate)
            {
                if (minInclusive < maxExclusive)
                {
                    return generator.Next(minInclusive, maxExclusive);
                }
                return (int)(minInclusive - generator.NextInt64((long)minInclusive - maxExclusive));
            }
        }

        /// <summary>
        /// A float in [minInclusive, maxInclusive], both ends included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = NextUnitInclusive();
            return (float)(minInclusive + ((double)maxInclusive - minInclusive) * t);
        }

        /// <summary>
        /// A point spread evenly over the disc of radius 1 around the origin.
        /// </summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle;
                double radius;
                lock (gate)
                {
                    angle = generator.NextDouble() * 2.0 * Math.PI;
                    radius = Math.Sqrt(generator.NextDouble());
                }
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        private static double NextUnitInclusive()
        {
            lock (gate)
            {
                // Next() is in [0, int.MaxValue - 1], so both 0 and 1 can come out.
                return generator.Next() / (double)(int.MaxValue - 1);
            }
        }
    }
}
