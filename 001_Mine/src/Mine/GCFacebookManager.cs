/*
 * Wraps FacebookSdk as one shared instance whose results come back through static events, raised
 * only when someone has subscribed. After a successful login it records the user, raises the login
 * event, and then requests the friend list. The callback for that request replaces Friends and
 * sets FriendsLoaded. Logout clears all three. Each feed post or app invite raises either a
 * success event or a failure event carrying the SDK's error string.
 */
using System;
using System.Collections.Generic;

// Wrapper around the Facebook SDK (FacebookSdk): login state, the user and friends, feed posts and app invites,
// reported through static events.
public class GCFacebookManager
{
    private static readonly GCFacebookManager s_instance = new GCFacebookManager();

    public static event Action on_initialize_complete_event;
    public static event Action on_login_complete_event;
    public static event Action<string> on_login_failed_event;
    public static event Action on_logout_complete_event;
    public static event Action on_friends_loaded_event;
    public static event Action on_feed_post_successful_event;
    public static event Action<string> on_feed_post_failed_event;
    public static event Action<List<string>, string> on_app_invite_completed_event;
    public static event Action<string> on_app_invite_failed_event;

    public static GCFacebookManager Instance
    {
        get { return s_instance; }
    }

    public bool IsInitialized { get; private set; }
    public bool IsLoggedIn { get { return FacebookSdk.IsLoggedIn; } }
    public GCFacebookFriend CurrentUser { get; private set; }
    public bool FriendsLoaded { get; private set; }
    public List<GCFacebookFriend> Friends { get; private set; }

    public void initialize()
    {
        FacebookSdk.Init(() =>
        {
            // The flag is set before the event fires, so subscribers already see IsInitialized as
            // true.
            IsInitialized = true;
            if (on_initialize_complete_event != null)
            {
                on_initialize_complete_event();
            }
        });
    }

    public void login()
    {
        FacebookSdk.LogIn(error =>
        {
            // A non-null error string means the login failed. CurrentUser and Friends are then
            // left as they were.
            if (error != null)
            {
                if (on_login_failed_event != null)
                {
                    on_login_failed_event(error);
                }
                return;
            }
            // The user is recorded before the login event, so its subscribers can read
            // CurrentUser.
            CurrentUser = new GCFacebookFriend(FacebookSdk.UserName);
            if (on_login_complete_event != null)
            {
                on_login_complete_event();
            }
            // Friends are requested only after the login event fires, so login subscribers cannot
            // rely on the new list yet. They need to wait for on_friends_loaded_event.
            FacebookSdk.GetFriends(on_friends_received);
        });
    }

    public void logout()
    {
        // Resets the user and friend state and raises the logout event straight away, without
        // waiting for any SDK callback.
        FacebookSdk.LogOut();
        CurrentUser = null;
        Friends = null;
        FriendsLoaded = false;
        if (on_logout_complete_event != null)
        {
            on_logout_complete_event();
        }
    }

    public void post_to_feed(FacebookPostData post_data)
    {
        // FeedShare takes the link first, unlike the order of FacebookPostData's constructor.
        FacebookSdk.FeedShare(post_data.Link, post_data.Name, post_data.Caption, post_data.Description, post_data.Picture, error =>
        {
            // Success means a null error. With no subscriber for the matching event, the result is
            // dropped.
            if (error == null && on_feed_post_successful_event != null)
            {
                on_feed_post_successful_event();
            }
            else if (error != null && on_feed_post_failed_event != null)
            {
                on_feed_post_failed_event(error);
            }
        });
    }

    public void show_app_invite_request(string message, string title, string data, Dictionary<string, object> filters)
    {
        FacebookSdk.AppRequest(message, title, data, (friend_ids, request_id, error) =>
        {
            if (error == null && on_app_invite_completed_event != null)
            {
                on_app_invite_completed_event(friend_ids, request_id);
            }
            else if (error != null && on_app_invite_failed_event != null)
            {
                on_app_invite_failed_event(error);
            }
        });
    }

    private void on_friends_received(List<string> friend_names)
    {
        // Each name becomes one GCFacebookFriend, and the whole list replaces any earlier one.
        Friends = friend_names.ConvertAll(x => new GCFacebookFriend(x));
        FriendsLoaded = true;
        if (on_friends_loaded_event != null)
        {
            on_friends_loaded_event();
        }
    }
}
