// Stand-in for Unity's Social API over the active social platform (Google Play Games' stand-in signs the local user
// in and out): an achievement's progress is logged, and the report succeeds for a signed-in user.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static bool LocalUserAuthenticated { get; set; }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress: " + achievementID + " at " + progress + "%" + (LocalUserAuthenticated ? string.Empty : ", no user signed in"));
            if (callback != null)
            {
                callback(LocalUserAuthenticated);
            }
        }

        public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI" + (LocalUserAuthenticated ? string.Empty : ": no user signed in")); }
    }
}
