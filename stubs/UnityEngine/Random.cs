// Stand-in for Unity's UnityEngine.Random, backed by System.Random; seedable through Random.seed.
namespace UnityEngine
{
    public static class Random
    {
        static int s_seed = System.Environment.TickCount;
        static System.Random s_random = new System.Random(s_seed);

        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_random = new System.Random(value);
            }
        }

        /// <summary>
        /// NextDouble never yields 1, while Unity's Random.value can return both 0 and 1.
        /// </summary>
        public static float value { get { return (float)s_random.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min >= max) return min;
            return s_random.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = (float)(s_random.NextDouble() * 2.0 * System.Math.PI), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }



    }
}
