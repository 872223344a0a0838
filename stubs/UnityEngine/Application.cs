// Stand-in for Unity's UnityEngine.Application (an Android player run on the desktop) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public sealed partial class Application
    {
        static string s_data_path;

        public static string persistentDataPath
        {
            get
            {
                // The path is fixed on first read, from the PC2_DATA_DIR environment variable or
                // else a save folder under the current directory, and the directory is created on
                // every read; Unity instead gives a fixed folder that the platform assigns to the
                // app.
                if (s_data_path == null)
                {
                    string dir = Environment.GetEnvironmentVariable("PC2_DATA_DIR");
                    s_data_path = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir);
                }
                Directory.CreateDirectory(s_data_path);
                return s_data_path;
            }
        }

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            if (PlayerLoop.IsQuitting) return;
            PlayerLoop.s_quitting = true;
            PlayerLoop.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Writes the link to standard output instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }
}
