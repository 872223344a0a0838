// Stand-in for the Google Play Games plugin's PlayGamesPlatform. Nothing reaches Google: authentication signs in the
// local player (the player accepts the sign-in), answered on the next frame, and makes that player Social's signed-in
// local user; sign-out signs out. An achievement increment answers whether a player is signed in.
using System;
using UnityEngine;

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
            return Social.LocalUserAuthenticated;
        }

        public void Authenticate(Action<bool> callback)
        {
            ServiceQueue.post(() =>
            {
                Social.LocalUserAuthenticated = true;
                callback(true);
            });
        }

        public void SignOut()
        {
            Social.LocalUserAuthenticated = false;
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            ServiceQueue.post(() => callback(IsAuthenticated()));
        }
    }
}
