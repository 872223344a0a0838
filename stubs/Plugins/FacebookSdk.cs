// Stand-in for the Facebook SDK behind the GCFacebookManager. Nothing reaches Facebook: a login signs in the local
// player (the player accepts Facebook's dialog), who has no friends playing; signed in, a feed post and an app request
// are logged and reported sent; a logout signs out. A test may sign in an account with friends instead (SignIn).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookSdk
{
    private const string LOCAL_PLAYER = "Player";

    private static string s_account_name = LOCAL_PLAYER;
    private static List<string> s_account_friends = new List<string>();
    private static int s_num_requests;

    public static bool IsLoggedIn { get; private set; }
    public static string UserName { get; private set; }

    // Test-only: a login signs in this account, with these friends; null is the local player again.
    public static void SignIn(string user_name, params string[] friend_names)
    {
        s_account_name = user_name ?? LOCAL_PLAYER;
        s_account_friends = new List<string>(friend_names);
    }

    public static void Init(Action on_done)
    {
        ServiceQueue.post(on_done);
    }

    // on_done gets null on success, else the error.
    public static void LogIn(Action<string> on_done)
    {
        ServiceQueue.post(() =>
        {
            IsLoggedIn = true;
            UserName = s_account_name;
            on_done(null);
        });
    }

    public static void LogOut()
    {
        IsLoggedIn = false;
        UserName = null;
    }

    public static void GetFriends(Action<List<string>> on_done)
    {
        ServiceQueue.post(() => on_done(IsLoggedIn ? new List<string>(s_account_friends) : new List<string>()));
    }

    public static void FeedShare(string link, string name, string caption, string description, string picture, Action<string> on_done)
    {
        ServiceQueue.post(() =>
        {
            if (IsLoggedIn)
            {
                Debug.Log(string.Format("Facebook feed post by {0}: {1} | {2} | {3} | {4} | {5}", UserName, name, caption, description, link, picture));
            }
            on_done(IsLoggedIn ? null : "Not logged in to Facebook");
        });
    }

    // on_done gets the invited friends and the request id, or the error.
    public static void AppRequest(string message, string title, string data, Action<List<string>, string, string> on_done)
    {
        ServiceQueue.post(() =>
        {
            if (!IsLoggedIn)
            {
                on_done(null, null, "Not logged in to Facebook");
                return;
            }
            string request_id = (++s_num_requests).ToString();
            Debug.Log(string.Format("Facebook app request {0} from {1} to {2}: {3} | {4} | {5}", request_id, UserName, string.Join(", ", s_account_friends), title, message, data));
            on_done(new List<string>(s_account_friends), request_id, null);
        });
    }
}
