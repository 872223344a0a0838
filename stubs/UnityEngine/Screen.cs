// Stand-in for Unity's Screen: a phone's screen of 1280x720.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes in this stub; Unity reports the actual screen.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
