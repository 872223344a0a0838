// Stand-in for Unity's Social API: no social platform here, the local user never signs in, so every report fails.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI: no user signed in"); }
    }
}
