// Stand-in for the Google Play Games plugin's PlayGamesPlatform. No Google account is signed in on this machine:
// authentication fails and achievement progress is not recorded.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform s_instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return s_instance; }
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void Authenticate(Action<bool> callback)
        {
            ServiceQueue.post(() => callback(false));
        }

        public void SignOut()
        {
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            ServiceQueue.post(() => callback(false));
        }
    }
}
