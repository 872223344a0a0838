/*
 * Wraps the Play Games platform as one shared instance. on_setup signs in when
 * AutomaticAuthentication is on, which is the default, and sign_in reports the result through
 * on_social_authenticated_event. sign_out signs out and then raises on_sign_out_event. Every step
 * is logged to the Unity console, and the same messages go to on_log_event only while
 * BroadcastLogEvents is set.
 */
using System;
using GooglePlayGames;
using UnityEngine;

// The game's link to Google Play Games: sign-in (automatic at setup unless turned off), its log, and the state of the
// saved-game transfers, which only run for a signed-in player.
public class GooglePlayGamesProxy
{
    private static readonly GooglePlayGamesProxy s_instance = new GooglePlayGamesProxy();

    public static event Action<string> on_log_event;
    public static event Action on_sign_out_event;
    public static event Action<bool> on_social_authenticated_event;

    public static GooglePlayGamesProxy Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// True by default, so on_setup signs in unless a caller turns this off first.
    /// </summary>
    public bool AutomaticAuthentication { get; set; } = true;
    public bool BroadcastLogEvents { get; set; }
    public bool IsAuthenticated { get { return PlayGamesPlatform.Instance.IsAuthenticated(); } }
    public bool IsPendingInitialLoad { get; private set; }
    public bool IsLoadingFile { get; private set; }
    public bool IsTransactionPending { get; private set; }
    public int DataLoadedLength { get; private set; }
    public int DataSentLength { get; private set; }

    public void on_setup()
    {
        if (AutomaticAuthentication)
        {
            sign_in();
        }
    }

    public void sign_in()
    {
        log("Signing in");
        PlayGamesPlatform.Instance.Authenticate(success =>
        {
            // The result is logged first and then passed on as it is; a failed sign-in raises the
            // event with false.
            log(success ? "Signed in" : "Sign in failed");
            if (on_social_authenticated_event != null)
            {
                on_social_authenticated_event(success);
            }
        });
    }

    public void sign_out()
    {
        // The sign-out event is raised right after the platform call, with no result checked.
        PlayGamesPlatform.Instance.SignOut();
        log("Signed out");
        if (on_sign_out_event != null)
        {
            on_sign_out_event();
        }
    }

    public void show_select_saved_game_ui()
    {
        log("Showing the saved game selection");
    }

    private void log(string message)
    {
        Debug.Log("GooglePlayGames: " + message);
        if (BroadcastLogEvents && on_log_event != null)
        {
            on_log_event(message);
        }
    }
}
