// Stand-in for the Facebook SDK behind the GCFacebookManager. Nothing reaches Facebook: no account is signed in on
// this machine, so a login, a feed post or an app invite fails, unless a test calls SignIn. With an account, a login
// succeeds, a feed post is logged, and an app invite goes to the account's friends.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookSdk
{
    private static string s_account_name;
    private static List<string> s_account_friends = new List<string>();
    private static int s_num_requests;

    public static bool IsLoggedIn { get; private set; }
    public static string UserName { get; private set; }

    // Test-only: a Facebook account with these friends is signed in on this device.
    public static void SignIn(string user_name, params string[] friend_names)
    {
        s_account_name = user_name;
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
            IsLoggedIn = s_account_name != null;
            UserName = s_account_name;
            on_done(IsLoggedIn ? null : "No Facebook account on this device");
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
