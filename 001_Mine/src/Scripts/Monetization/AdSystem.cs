/*
 * The static constructor subscribes to AdSystemCore's static events once, before AdSystem is first
 * used, so forwarding is wired even before any core object exists. Every public member reaches the
 * core through Core, which builds it lazily. Reward events are rebuilt as RewardGrantedInfo or
 * RewardFailedInfo and passed by ref; the other events drop the placement and keep at most the
 * provider name.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's door to the ads: hands each call on to the AdSystemCore (made on first use, kept across scenes)
/// and passes its events on in the game's shapes.
/// </summary>
public static class AdSystem
{
    /// <summary>
    /// Handlers receive the info by ref, so a change one handler makes is seen by later handlers of
    /// the same event.
    /// </summary>
    public delegate void RewardGrantedAction(ref RewardGrantedInfo info);
    public delegate void RewardFailedAction(ref RewardFailedInfo info);

    public static event RewardGrantedAction OnRewardGrantedEvent;
    public static event RewardFailedAction OnRewardFailedToGrantEvent;
    public static event Action<string> OnIncentivizedFailedEvent;
    public static event Action<string> OnIncentivizedDismissedEvent;
    public static event Action OnInterstitialDisplayedEvent;
    public static event Action OnInterstitialFailedEvent;
    public static event Action OnInterstitialDismissedEvent;
    public static event Action OnInterstitialQuitCancelledEvent;

    private static AdSystemCore s_core = null;

    static AdSystem()
    {
        AdSystemCore.OnRewardGrantedEvent += on_reward_granted_listener;
        AdSystemCore.OnRewardFailedToGrantEvent += on_reward_failed_to_grant_listener;
        // The placement is dropped; listeners get only the provider name.
        AdSystemCore.OnIncentivizedFailedEvent += (provider, placement) => raise(OnIncentivizedFailedEvent, provider);
        AdSystemCore.OnIncentivizedDismissedEvent += (provider, placement) => raise(OnIncentivizedDismissedEvent, provider);
        // Interstitial listeners get no arguments; both the provider and the placement are
        // dropped.
        AdSystemCore.OnInterstitialDisplayedEvent += (provider, placement) => raise(OnInterstitialDisplayedEvent);
        AdSystemCore.OnInterstitialFailedEvent += (provider, placement) => raise(OnInterstitialFailedEvent);
        AdSystemCore.OnInterstitialDismissedEvent += (provider, placement) => raise(OnInterstitialDismissedEvent);
        AdSystemCore.OnInterstitialQuitCancelledEvent += () => raise(OnInterstitialQuitCancelledEvent);
    }

    private static AdSystemCore Core
    {
        get
        {
            // Unity's null check also matches a destroyed core, so the next read after destruction
            // builds a fresh one.
            if (s_core == null)
            {
                GameObject core_object = new GameObject("AdSystem");
                UnityEngine.Object.DontDestroyOnLoad(core_object);
                s_core = core_object.AddComponent<AdSystemCore>();
            }
            return s_core;
        }
    }

    /// <summary>
    /// Reading this builds the core if it does not exist yet.
    /// </summary>
    public static bool IsBusy { get { return Core.is_interstitial_active() || Core.is_incentivized_active(); } }

    public static string quit_interstitial_placement
    {
        get { return Core.QuitInterstitialPlacement; }
        set { Core.QuitInterstitialPlacement = value; }
    }

    public static bool request_profile(string profile_name)
    {
        return Core.request_profile(profile_name);
    }

    public static bool cache_interstitial(string placement_alias)
    {
        return Core.cache_interstitial(placement_alias);
    }

    public static bool show_interstitial(string placement_alias)
    {
        return Core.show_interstitial(placement_alias);
    }

    public static bool is_interstitial_active()
    {
        return Core.is_interstitial_active();
    }

    public static bool show_incentivized(string placement_alias)
    {
        return Core.show_incentivized(placement_alias);
    }

    public static void quit_game()
    {
        Core.quit_game();
    }

    /// <summary>
    /// The null check covers an event with no subscribers.
    /// </summary>
    private static void raise(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    private static void raise(Action<string> action, string provider)
    {
        if (action != null)
        {
            action(provider);
        }
    }

    private static void on_reward_granted_listener(ref RewardInfo info)
    {
        // Builds a new RewardGrantedInfo from the provider, amount, alias and offerwall flag, so
        // changes handlers make to it do not reach the core's info.
        RewardGrantedInfo granted = new RewardGrantedInfo(info.m_provider_name, info.m_reward_amount, info.m_placement_alias, info.m_is_offerwall);
        if (OnRewardGrantedEvent != null)
        {
            OnRewardGrantedEvent(ref granted);
        }
    }

    private static void on_reward_failed_to_grant_listener(ref RewardInfo info)
    {
        // The failure info carries the provider, error message and offerwall flag; the placement
        // alias is not passed on.
        RewardFailedInfo failed = new RewardFailedInfo(info.m_provider_name, info.m_error_message, info.m_is_offerwall);
        if (OnRewardFailedToGrantEvent != null)
        {
            OnRewardFailedToGrantEvent(ref failed);
        }
    }
}
