// Stand-in for Unity's UnityEngine.Time: a simulated, deterministic clock advanced by PlayerLoop.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaled_time;
        internal static double s_fixed_time;
        internal static float s_delta;
        internal static float s_unscaled_delta;
        internal static int s_frame;
        internal static bool s_in_fixed;
        static float s_fixed_delta = 0.02f;
        static float s_scale = 1f;

        public static float time { get { return (float)(s_in_fixed ? s_fixed_time : s_time); } }
        public static float deltaTime { get { return s_in_fixed ? s_fixed_delta : s_delta; } }
        public static float unscaledDeltaTime { get { return s_unscaled_delta; } }
        public static float fixedDeltaTime { get { return s_fixed_delta; } set { s_fixed_delta = value; } }
        /// <summary>
        /// Advances with the simulated unscaled clock here, unlike Unity, where it reads real
        /// elapsed time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_unscaled_time; } }
        public static int frameCount { get { return s_frame; } }
        public static float timeScale { get { return s_scale; } set { s_scale = value; } }
    }
}
