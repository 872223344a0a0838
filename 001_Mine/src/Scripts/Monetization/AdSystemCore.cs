/*
 * Routes banner, rewarded (incentivized) and interstitial ad requests from the game to a fixed
 * list of SDK wrappers. Providers are tried in the order a loaded mediation profile gives, and the
 * next one is used when one fails to load. Awake registers named JSON profiles from resources,
 * initializes every SDK and subscribes to connectivity, pause, resume and quit events; a profile
 * must then be chosen with request_profile or load_profile before any enable, cache or show call
 * can succeed. SDK callbacks arrive as string-argument listener methods, which update the shared
 * per-format state (current mediation, provider, active flags, extra metric data), raise static
 * events to game code and record metrics. A quit flow can show an interstitial before exiting,
 * with a timeout coroutine and an Android resume check that decide between quitting and
 * cancelling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Ad state is per instance, but the events and the quit flag and time are static, so subscriptions
/// and a pending quit are shared by every instance.
/// </summary>
public class AdSystemCore : MonoBehaviour
{
	/// <summary>
	/// Handlers get the RewardInfo by reference, so a handler that changes or replaces it affects
	/// what later handlers in the same invocation list see.
	/// </summary>
	public delegate void RewardGrantedAction(ref RewardInfo info);
	public delegate void RewardFailedAction(ref RewardInfo info);

	/// <summary>
	/// Keys read from and written into the JSON hashtables passed between this class and the SDK
	/// wrappers; the request_* methods overwrite the placement id key and fill the alias key when
	/// it is missing.
	/// </summary>
	public const string JSON_PROVIDER_NAME_KEY = "GC_PROVIDER_NAME";
	public const string JSON_PLACEMENT_ALIAS_KEY = "GC_PLACEMENT_ALIAS";
	public const string JSON_PLACEMENT_ID_KEY = "GC_PLACEMENT_ID";
	public const string JSON_PROVIDER_ID_KEY = "GC_PROVIDER_ID";

	/// <summary>
	/// parse_reward_info checks the amount key first and reads the failure message key only when
	/// the amount key is absent.
	/// </summary>
	public const string JSON_REWARD_AMOUNT_KEY = "REWARD_AMOUNT";
	public const string JSON_REWARD_FAILED_MESSAGE_KEY = "REWARD_FAILED_MESSAGE";

	public const string JSON_ADDITIONAL_DATA_KEY = "ADDITIONAL_DATA";

	/// <summary>
	/// Parameter names used in the metric event dictionaries built by the track_* methods.
	/// </summary>
	private const string METRIC_PROVIDER_KEY = "Provider";
	private const string METRIC_PLACEMENT_KEY = "Placement";
	private const string METRIC_ADDITIONAL_DATA_KEY = "AdditionalData";
	private const string METRIC_REWARD_DATA_KEY = "RewardData";
	private const string METRIC_ERROR_KEY = "Error";

	/// <summary>
	/// Placement alias used by quit_game; the QuitInterstitialPlacement setter falls back to it for
	/// null or empty input.
	/// </summary>
	private const string DEFAULT_QUIT_GAME_INTERSTITIAL_PLACEMENT = "game_quit";

	/// <summary>
	/// On Android, a resume more than this many seconds after quit_game cancels the pending quit;
	/// the timeout coroutine quits after SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL one-second waits
	/// unless the flag is cleared first.
	/// </summary>
	private const float MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT = 20;
	private const int SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL = 5;

	/// <summary>
	/// Filled from AdSystemConfig.AdSDKs in init_sdks. Every provider lookup below matches an
	/// entry's get_identity() against an AdProvider's m_provider string, so this list is null until
	/// Awake has run.
	/// </summary>
	private ReadOnlyCollection<AdWrapperBase> m_list_sdks = null;

	private AdSystemProfile m_curr_profile = null;
	/// <summary>
	/// Raw JSON of the active profile, compared in load_profile to skip reparsing the same text.
	/// </summary>
	private string m_curr_profile_json = string.Empty;

	/// <summary>
	/// Profile name to JSON text, filled from resources in add_profiles and looked up by
	/// request_profile.
	/// </summary>
	private Dictionary<string, string> m_profiles = new Dictionary<string, string>();

	/// <summary>
	/// Read only in init_sdks during Awake.
	/// </summary>
	private bool m_test_mode = false;

	/// <summary>
	/// The banner provider and SDK interface currently enabled and the mediation they came from;
	/// disable_banner clears these three together and keeps the position.
	/// </summary>
	private AdProvider m_banner_provider = null;
	private AdMediation m_banner_mediation = null;
	private IBanner m_banner_interface = null;
	private AdSystemBannerPosition m_curr_position;
	/// <summary>
	/// Game-requested visibility; it survives disable_banner and is reapplied whenever a banner is
	/// enabled.
	/// </summary>
	private bool m_banner_shown = false;
	private bool m_banner_shown_internal = true;  // Toggles banner off during ad playback
	private Dictionary<string, string> m_additional_event_data_banner = null;

	/// <summary>
	/// The mediation and provider last chosen by a cache or show call; the failed-to-load listener
	/// and try_next_incentivized use them to fall back.
	/// </summary>
	private AdProvider m_incentivized_provider = null;
	private AdMediation m_incentivized_mediation = null;
	/// <summary>
	/// Set when a show call reaches an SDK; cleared on dismiss or when every fallback provider has
	/// failed.
	/// </summary>
	private bool m_incentivized_is_active = false;
	private Dictionary<string, string> m_additional_event_data_incentivized = null;

	/// <summary>
	/// Interstitial counterparts of the incentivized fields above, with the same lifecycle.
	/// </summary>
	private AdProvider m_interstitial_provider = null;
	private AdMediation m_interstitial_mediation = null;
	private bool m_interstitial_is_active = false;
	private Dictionary<string, string> m_additional_event_data_interstitial = null;

	/// <summary>
	/// Each public event wraps a private static backing event; the raising code null-checks the
	/// backing field because it is null while nothing is subscribed.
	/// </summary>
	private static event Action banner_loaded_event;
	public static event Action OnBannerLoadedEvent
	{
		add
		{
			banner_loaded_event += value;
		}
		remove
		{
			banner_loaded_event -= value;
		}
	}

	private static event Action banner_clicked_event;
	public static event Action OnBannerClickedEvent
	{
		add
		{
			banner_clicked_event += value;
		}
		remove
		{
			banner_clicked_event -= value;
		}
	}

	/// <summary>
	/// Raised from the reward listeners after the JSON payload has been parsed into a RewardInfo.
	/// </summary>
	private static event RewardGrantedAction s_reward_granted_event;
	private static event RewardFailedAction s_reward_failed_to_grant_event;
	public static event RewardGrantedAction OnRewardGrantedEvent
	{
		add
		{
			s_reward_granted_event += value;
		}
		remove
		{
			s_reward_granted_event -= value;
		}
	}

	public static event RewardFailedAction OnRewardFailedToGrantEvent
	{
		add
		{
			s_reward_failed_to_grant_event += value;
		}
		remove
		{
			s_reward_failed_to_grant_event -= value;
		}
	}

	/// <summary>
	/// Raised with the provider and placement halves that split_provider_and_placement extracts
	/// from the SDK's callback string.
	/// </summary>
	private static event Action<string, string> incentivized_failed_event;
	private static event Action<string, string> incentivized_loaded_event;
	private static event Action<string, string> incentivized_displayed_event;
	private static event Action<string, string> incentivized_dismissed_event;
	public static event Action<string, string> OnIncentivizedFailedEvent
	{
		add
		{
			incentivized_failed_event += value;
		}
		remove
		{
			incentivized_failed_event -= value;
		}
	}

	public static event Action<string, string> OnIncentivizedLoadedEvent
	{
		add
		{
			incentivized_loaded_event += value;
		}
		remove
		{
			incentivized_loaded_event -= value;
		}
	}

	public static event Action<string, string> OnIncentivizedDisplayedEvent
	{
		add
		{
			incentivized_displayed_event += value;
		}
		remove
		{
			incentivized_displayed_event -= value;
		}
	}

	public static event Action<string, string> OnIncentivizedDismissedEvent
	{
		add
		{
			incentivized_dismissed_event += value;
		}
		remove
		{
			incentivized_dismissed_event -= value;
		}
	}

	private static event Action<string, string> interstitial_failed_event;
	private static event Action<string, string> interstitial_loaded_event;
	private static event Action<string, string> interstitial_displayed_event;
	private static event Action<string, string> interstitial_dismissed_event;
	/// <summary>
	/// Raised when an Android resume shows the user stayed past the quit interstitial and the quit
	/// is abandoned.
	/// </summary>
	private static event Action interstitial_quit_cancelled_event;
	public static event Action<string, string> OnInterstitialFailedEvent
	{
		add
		{
			interstitial_failed_event += value;
		}
		remove
		{
			interstitial_failed_event -= value;
		}
	}

	public static event Action<string, string> OnInterstitialLoadedEvent
	{
		add
		{
			interstitial_loaded_event += value;
		}
		remove
		{
			interstitial_loaded_event -= value;
		}
	}

	public static event Action<string, string> OnInterstitialDisplayedEvent
	{
		add
		{
			interstitial_displayed_event += value;
		}
		remove
		{
			interstitial_displayed_event -= value;
		}
	}

	public static event Action<string, string> OnInterstitialDismissedEvent
	{
		add
		{
			interstitial_dismissed_event += value;
		}
		remove
		{
			interstitial_dismissed_event -= value;
		}
	}

	public static event Action OnInterstitialQuitCancelledEvent
	{
		add
		{
			interstitial_quit_cancelled_event += value;
		}
		remove
		{
			interstitial_quit_cancelled_event -= value;
		}
	}

	/// <summary>
	/// Set by quit_game and cleared only by on_user_avoided_quit_interstitial. The dismiss,
	/// fallback and resume paths read it to decide whether to exit.
	/// </summary>
	private static bool QuitOnInterstitial { get; set; }
	/// <summary>
	/// Set on every quit_game call, a repeated one included, and compared on Android resume against
	/// MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT.
	/// </summary>
	private static DateTime QuitTime { get; set; }
	/// <summary>
	/// Keeps a second quit_game call from starting a second timeout loop while one is running.
	/// </summary>
	private bool m_quitting_timer_running = false;

	private string m_quit_game_interstitial_placement = DEFAULT_QUIT_GAME_INTERSTITIAL_PLACEMENT;
	public string QuitInterstitialPlacement
	{
		get { return m_quit_game_interstitial_placement;  }
		set
		{
			// Null or empty resets the alias to the default "game_quit" placement rather than
			// storing it.
			if (string.IsNullOrEmpty(value))
			{
				m_quit_game_interstitial_placement = DEFAULT_QUIT_GAME_INTERSTITIAL_PLACEMENT;
				return;
			}

			m_quit_game_interstitial_placement = value;
		}
	}

	/// <summary>
	/// The order matters: SDKs must be in m_list_sdks before any listener or enable call iterates
	/// it. Profiles are only registered here, not loaded, so a profile still has to be selected
	/// before ads can be enabled.
	/// </summary>
	public void Awake()
	{
		add_profiles();
		init_sdks();
		init_banners();
		init_interstitials();
		init_incentivized();

		SessionManager.OnApplicationQuitEvent += on_application_quit_event_listener;
	}

	/// <summary>
	/// Identical JSON is skipped, which keeps the current banner running. Any other text first
	/// disables the banner and drops the old profile, then parses the new one. The text is stored
	/// before parsing, so passing the same text again is skipped whatever the parser returned.
	/// </summary>
	public void load_profile(string json_profile_in)
	{
		if (json_profile_in == m_curr_profile_json)
			return;

		uninit_profile();
		m_curr_profile_json = json_profile_in;
		m_curr_profile = AdSystemProfileParserJSON.parse(json_profile_in);
	}

	private void init_sdks()
	{
		// Each SDK is given this GameObject's name. enable_test_mode only sets the flag, so it
		// reaches the SDKs only if it was set before this runs in Awake.
		m_list_sdks = AdSystemConfig.AdSDKs;

		foreach (AdWrapperBase sdk in m_list_sdks)
		{
			sdk.initialize(gameObject.name);
			if (m_test_mode)
			{
				sdk.enable_test_mode();
			}
		}
	}

	/// <summary>
	/// Used both on a profile change and on application quit; incentivized and interstitial state
	/// is left as it is.
	/// </summary>
	private void uninit_profile()
	{
		disable_banner();
		m_curr_profile = null;
	}

	private void add_profiles()
	{
		// Loads every TextAsset under a Resources folder named AdProfiles; each asset's name
		// becomes its profile name.
		UnityEngine.Object[] textAssets = UnityEngine.Resources.LoadAll("AdProfiles", typeof(TextAsset));
		foreach (TextAsset textAsset in textAssets)
		{
			if (textAsset == null)
				continue;

			// Dictionary.Add throws on a duplicate key, so any earlier entry with the same name is
			// removed first and the later asset wins.
			remove_profile(textAsset.name);
			m_profiles.Add(textAsset.name, textAsset.text);
		}
	}

	private void remove_profile(string profile_name)
	{
		if (m_profiles.ContainsKey(profile_name))
		{
			m_profiles.Remove(profile_name);
		}
	}

	/// <summary>
	/// An unknown name returns false without touching the current profile; a known name whose JSON
	/// equals the current one becomes a no-op inside load_profile.
	/// </summary>
	public bool request_profile(string profile_name)
	{
		if (!m_profiles.ContainsKey(profile_name))
			return false;

		load_profile(m_profiles[profile_name]);

		return true;
	}

	public void enable_test_mode(bool status)
	{
		m_test_mode = status;
	}

	private void on_application_quit_event_listener()
	{
		uninit_profile();
	}

	// Takes a string of the format "{Provider}_{Placement}" and returns an array consisting of {Provider} in the [0] spot and {Placement} in the [1] spot.
	// Both elements will be an empty string if the input provider_and_placement param is empty or null.
	// [1] will be an empty string is there is no underscore in the input provider_and_placement string.
	private string[] split_provider_and_placement(string provider_and_placement)
	{
		string[] result = new string[] { string.Empty, string.Empty };

		if (string.IsNullOrEmpty(provider_and_placement))
		{
			return result;
		}

		// Only the first underscore splits: "Net_video_main" gives ["Net", "video_main"], and
		// "Net" gives ["Net", ""].
		int underscore_index = provider_and_placement.IndexOf('_');
		if (underscore_index < 0)
		{
			result[0] = provider_and_placement;
			return result;
		}

		result[0] = provider_and_placement.Substring(0, underscore_index);
		result[1] = provider_and_placement.Substring(underscore_index + 1);

		return result;
	}

	/// <summary>
	/// The SDK named by GC_PROVIDER_NAME receives the decoded hashtable with GC_PLACEMENT_ID
	/// overwritten by the current banner provider's id. m_banner_provider is dereferenced, so
	/// enable_banner must have succeeded before this runs.
	/// </summary>
	public void request_banner(string json)
	{
		Hashtable obj = (JSONUtility.decode_json(json)) as Hashtable;

		string ad_unit_name = obj[JSON_PROVIDER_NAME_KEY] as string;
		obj[JSON_PLACEMENT_ID_KEY] = m_banner_provider.m_placement_id;

		// Every SDK whose identity equals the name gets the call, not just the first.
		foreach (AdWrapperBase sdk in m_list_sdks)
		{
			if (sdk.get_identity().Equals(ad_unit_name))
			{
				sdk.create_platform_banner(obj);
			}
		}
	}

	public void init_banners()
	{
		// A connectivity change in either direction restarts the banner from the first provider of
		// its mediation.
		NetworkStateManager.OnConnectedEvent += on_connected_event_listener;
	}

	private void on_connected_event_listener(bool connected)
	{
		reset_banner_priority_cycle();
	}

	/// <summary>
	/// Alias, position and visibility are captured before disable_banner because disable_banner
	/// nulls m_banner_mediation. enable_banner then starts again from the mediation's first
	/// provider, and the saved visibility is reapplied. Nothing happens if no banner mediation is
	/// active.
	/// </summary>
	public void reset_banner_priority_cycle()
	{
		if (m_banner_mediation == null)
		{
			return;
		}

		string current_placement_alias = m_banner_mediation.get_placement_alias();
		AdSystemBannerPosition current_position = m_curr_position;
		bool was_banner_shown = m_banner_shown;
		disable_banner();
		enable_banner(current_placement_alias, current_position);
		if (was_banner_shown)
		{
			show_banner();
		}
		else
		{
			hide_banner();
		}
	}

	/// <summary>
	/// Returns false when no profile is loaded, when the alias has no banner mediation, when the
	/// mediation has no provider, or when no SDK both implements IBanner and has the provider's
	/// identity. The position is stored before the provider check, so later reset and fallback
	/// calls reuse it.
	/// </summary>
	public bool enable_banner(string placement_alias, AdSystemBannerPosition position, Dictionary<string, string> additional_data = null)
	{
		if (m_curr_profile == null)
			return false;

		m_banner_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Banner);
		if (m_banner_mediation == null)
			return false;

		AdProvider provider = m_banner_mediation.get_first_provider();
		m_curr_position = position;
		if (provider == null)
			return false;

		m_additional_event_data_banner = additional_data;

		// Find the provider that fufills the banner position
		foreach (AdWrapperBase item in m_list_sdks)
		{
			IBanner banner_provider = item as IBanner;
			if (banner_provider == null || item.get_identity() != provider.m_provider)
			{
				continue;
			}

			// Re-enabling the same provider on the same interface only advances to its next ad
			// instead of calling enable again.
			if (m_banner_provider == provider && m_banner_interface == banner_provider)
			{
				// Show the next ad in the queue
				next_banner();
			}
			else
			{
				// Create the ad
				m_banner_provider = provider;
				m_banner_interface = banner_provider;

				// When enable fails, the remaining providers of the mediation are tried in order
				// through try_next_banner, and its result becomes this call's result.
				if (!m_banner_interface.enable(AdSystemConfig.BannerCycleRefreshFrequency, m_curr_position, m_banner_provider.m_params))
				{
					return try_next_banner();
				}
			}

			// Reapplies the game's last show or hide choice to the newly enabled banner.
			if (m_banner_shown)
			{
				show_banner();
			}
			else
			{
				hide_banner();
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Advances the mediation to its next provider and enables the matching IBanner SDK. A failed
	/// enable recurses to the provider after that, so the chain ends with true at the first SDK
	/// that enables. It ends with false once get_next_provider returns null or the chosen provider
	/// has no matching SDK.
	/// </summary>
	private bool try_next_banner()
	{
		if (m_banner_mediation == null)
			return false;

		m_banner_provider = m_banner_mediation.get_next_provider();
		if (m_banner_provider == null)
			return false;

		// Find the provider that fulfills the banner position
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IBanner))
			{
				continue;
			}
			if (item.get_identity() != m_banner_provider.m_provider)
			{
				continue;
			}

			m_banner_interface = item as IBanner;
			if (!m_banner_interface.enable(AdSystemConfig.BannerCycleRefreshFrequency, m_curr_position, m_banner_provider.m_params))
			{
				return try_next_banner();
			}

			if (m_banner_shown)
			{
				show_banner();
			}
			else
			{
				hide_banner();
			}
			return true;
		}

		return false;
	}

	public void disable_banner()
	{
		// Acts only when both provider and interface are set. It then disables the SDK banner and
		// clears all three references, keeping m_curr_position and m_banner_shown.
		if (m_banner_provider != null && m_banner_interface != null)
		{
			m_banner_interface.disable();
			m_banner_provider = null;
			m_banner_mediation = null;
			m_banner_interface = null;
		}
	}

	public void show_banner()
	{
		m_banner_shown = true;
		resolve_banner_visibility();
	}

	public void hide_banner()
	{
		m_banner_shown = false;
		resolve_banner_visibility();
	}

	public void show_banner_internal()
	{
		m_banner_shown_internal = true;
		resolve_banner_visibility();
	}

	public void hide_banner_internal()
	{
		m_banner_shown_internal = false;
		resolve_banner_visibility();
	}

	/// <summary>
	/// The banner is visible only when both the game flag and the internal flag are true. For
	/// example, show_banner during an interstitial leaves the banner hidden until the interstitial
	/// ends and show_banner_internal runs. With no interface this does nothing, and the flags take
	/// effect on the next enable.
	/// </summary>
	public void resolve_banner_visibility()
	{
		if (m_banner_interface == null)
			return;

		if (m_banner_shown && m_banner_shown_internal)
		{
			m_banner_interface.show();
		}
		else
		{
			m_banner_interface.hide();
		}
	}

	public void next_banner()
	{
		if (m_banner_interface != null)
		{
			m_banner_interface.next();
		}
	}

	/// <summary>
	/// The whole callback string is logged as the provider, without splitting off a placement. The
	/// banner extra data is serialized only when non-empty, so an empty dictionary logs an empty
	/// string.
	/// </summary>
	private void track_banner_metrics(string provider, string action_type, MetricsLevel level)
	{
		if (string.IsNullOrEmpty(provider))
		{
			return;
		}
		if (string.IsNullOrEmpty(action_type))
		{
			return;
		}

		var event_parameters = new Dictionary<string, string>();
		event_parameters[METRIC_PROVIDER_KEY] = provider;

		string additional_data = string.Empty;
		if (m_additional_event_data_banner != null &&
			m_additional_event_data_banner.Count > 0)
		{
			additional_data = m_additional_event_data_banner.to_json();
		}

		event_parameters[METRIC_ADDITIONAL_DATA_KEY] = additional_data;

		Metrics.track_event(new MetricEventData(action_type, "Ads", "Banner", event_parameters), level);
	}

	/// <summary>
	/// Disables the current SDK banner and moves on to the next provider; the callback string is
	/// not compared with the current provider.
	/// </summary>
	public void banner_failed_to_load_listener(string provider_and_placement)
	{
		if (m_banner_interface == null)
			return;

		m_banner_interface.disable();
		try_next_banner();
	}

	public void banner_clicked_listener(string provider_and_placement)
	{
	}

	/// <summary>
	/// Reapplies the combined visibility, so a banner that finishes loading during a full-screen ad
	/// or after hide_banner stays hidden.
	/// </summary>
	public void banner_loaded_listener(string provider_and_placement)
	{
		resolve_banner_visibility();
	}

	public void track_banner_failed_to_load_listener(string provider_and_placement)
	{
		track_banner_metrics(provider_and_placement, "FailedToLoad", MetricsLevel.Normal);
	}

	public void track_banner_clicked_listener(string provider_and_placement)
	{
		track_banner_metrics(provider_and_placement, "Pressed", MetricsLevel.Vital);
	}

	/// <summary>
	/// Logs Displayed only when the game flag is set. The internal flag is not checked, so a load
	/// while a full-screen ad hides the banner still counts.
	/// </summary>
	public void track_banner_loaded_listener(string provider_and_placement)
	{
		if (m_banner_shown)
		{
			track_banner_metrics(provider_and_placement, "Displayed", MetricsLevel.Vital);
		}
	}

	/// <summary>
	/// Same routing as request_banner, with the placement alias filled from the current mediation
	/// when the payload lacks one; m_incentivized_provider must already have been set by a cache or
	/// show call.
	/// </summary>
	public void request_incentivized(string json)
	{
		Hashtable obj = (JSONUtility.decode_json(json)) as Hashtable;

		string ad_unit_name = obj[JSON_PROVIDER_NAME_KEY] as string;
		obj[JSON_PLACEMENT_ID_KEY] = m_incentivized_provider.m_placement_id;
		if (!obj.ContainsKey(JSON_PLACEMENT_ALIAS_KEY) && m_incentivized_mediation != null)
		{
			obj[JSON_PLACEMENT_ALIAS_KEY] = m_incentivized_mediation.m_placement_alias;
		}

		foreach (AdWrapperBase sdk in m_list_sdks)
		{
			if (sdk.get_identity().Equals(ad_unit_name))
			{
				sdk.create_platform_incentivized(obj);
			}
		}
	}

	public void init_incentivized()
	{
		// Pause and resume are forwarded only to the SDK of the current incentivized provider.
		SessionManager.OnApplicationPauseEvent += new Action<bool>(on_application_pause_incentivized);
		SessionManager.OnApplicationResumeEvent += new Action<bool>(on_application_resume_incentivized);
	}

	private void on_application_pause_incentivized(bool should_start_new_session)
	{
		if (m_incentivized_mediation == null || m_incentivized_provider == null)
		{
			return;
		}
		// Stops at the first SDK matching the identity, unlike the request_* methods, which call
		// every match.
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IIncentivized))
			{
				continue;
			}

			if (item.get_identity() == m_incentivized_provider.m_provider)
			{
				(item as IIncentivized).on_pause();
				break;
			}
		}
	}

	private void on_application_resume_incentivized(bool should_start_new_session)
	{
		if (m_incentivized_mediation == null || m_incentivized_provider == null)
		{
			return;
		}
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IIncentivized))
			{
				continue;
			}

			if (item.get_identity() == m_incentivized_provider.m_provider)
			{
				(item as IIncentivized).on_unpause();
				break;
			}
		}
	}

	/// <summary>
	/// Marks the mediation as a cache request, so fallbacks in try_next_incentivized cache instead
	/// of show, then asks the first provider's SDK to cache. Returns true once the cache call is
	/// made; whether the ad loads is reported later through the loaded and failed-to-load
	/// listeners.
	/// </summary>
	public bool cache_incentivized(string placement_alias)
	{
		if (m_curr_profile == null)
			return false;

		m_incentivized_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Incentivized);
		if (m_incentivized_mediation == null)
			return false;

		m_incentivized_mediation.m_cache_placement = true;
		m_incentivized_provider = m_incentivized_mediation.get_first_provider();
		if (m_incentivized_provider == null)
			return false;

		// Find the provider that fufills the incentivized position
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IIncentivized))
			{
				continue;
			}

			if (item.get_identity() == m_incentivized_provider.m_provider)
			{
				(item as IIncentivized).cache(m_incentivized_mediation.m_placement_alias, m_incentivized_provider.m_placement_id);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Walks the mediation's providers from the first and returns true at the first matching SDK
	/// that reports the provider's placement id as cached. The loop ends only when
	/// get_next_provider returns null. The mediation is looked up from the profile and
	/// m_incentivized_* are not assigned.
	/// </summary>
	public bool has_cached_incentivized(string placement_alias)
	{
		if (m_curr_profile == null)
			return false;

		AdMediation mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Incentivized);
		if (mediation == null)
			return false;

		AdProvider provider = mediation.get_first_provider();
		if (provider == null)
			return false;

		while (provider != null)
		{
			foreach (AdWrapperBase item in m_list_sdks)
			{
				if (!(item is IIncentivized))
				{
					continue;
				}

				if (item.get_identity() != provider.m_provider)
				{
					continue;
				}

				bool cached = (item as IIncentivized).has_cached(provider.m_placement_id);
				if (cached)
				{
					return true;
				}
			}

			provider = mediation.get_next_provider();
		}

		return false;
	}

	/// <summary>
	/// Clears the cache mark so fallbacks show rather than cache. Stores the extra metric data used
	/// by every incentivized and reward metric until the next show call, and hides the banner
	/// internally before asking the SDK to show. Returns true once the show call is made.
	/// </summary>
	public bool show_incentivized(string placement_alias, Dictionary<string, string> additional_data = null)
	{
		if (m_curr_profile == null)
			return false;

		m_incentivized_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Incentivized);
		if (m_incentivized_mediation == null)
			return false;

		m_incentivized_mediation.m_cache_placement = false;
		m_incentivized_provider = m_incentivized_mediation.get_first_provider();
		if (m_incentivized_provider == null)
			return false;

		m_additional_event_data_incentivized = additional_data;

		// Find the provider that fufills the incentivized position
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IIncentivized))
			{
				continue;
			}

			if (item.get_identity() == m_incentivized_provider.m_provider)
			{
				m_incentivized_is_active = true;
				hide_banner_internal();
				(item as IIncentivized).show(m_incentivized_mediation.m_placement_alias, m_incentivized_provider.m_placement_id);

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Called from the failed-to-load listener. The m_cache_placement mark left by the last cache
	/// or show call decides between show and cache for the next provider. Returns false when no
	/// provider is left or the next provider has no matching SDK.
	/// </summary>
	private bool try_next_incentivized()
	{
		if (m_incentivized_mediation == null)
		{
			return false;
		}

		m_incentivized_provider = m_incentivized_mediation.get_next_provider();
		if (m_incentivized_provider != null)
		{
			// Find the provider that fufills the incentivized position
			foreach (AdWrapperBase item in m_list_sdks)
			{
				if (!(item is IIncentivized))
				{
					continue;
				}

				if (item.get_identity() == m_incentivized_provider.m_provider)
				{
					if (!m_incentivized_mediation.m_cache_placement)
					{
						(item as IIncentivized).show(m_incentivized_mediation.m_placement_alias, m_incentivized_provider.m_placement_id);
					}
					else
					{
						(item as IIncentivized).cache(m_incentivized_mediation.m_placement_alias, m_incentivized_provider.m_placement_id);
					}

					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Example: "Net_video_main" logs Provider "Net" and Placement "video_main" under category
	/// Monetization; the subtype is Offerwall only when is_offerwall accepts the provider half, and
	/// Video otherwise.
	/// </summary>
	private void track_incentivized_metrics(string provider_and_placement, string action_type, MetricsLevel level)
	{
		if (string.IsNullOrEmpty(provider_and_placement))
		{
			return;
		}
		if (string.IsNullOrEmpty(action_type))
		{
			return;
		}

		string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
		string provider = provider_and_placement_array[0];
		string placement = provider_and_placement_array[1];

		var event_parameters = new Dictionary<string, string>();
		event_parameters[METRIC_PROVIDER_KEY] = provider;
		event_parameters[METRIC_PLACEMENT_KEY] = placement;

		string additional_data = string.Empty;
		if (m_additional_event_data_incentivized != null &&
			m_additional_event_data_incentivized.Count > 0)
		{
			additional_data = m_additional_event_data_incentivized.to_json();
		}

		event_parameters[METRIC_ADDITIONAL_DATA_KEY] = additional_data;

		Metrics.track_event(new MetricEventData(action_type, "Monetization", is_offerwall(provider) ? "Offerwall" : "Video", event_parameters), level);
	}

	/// <summary>
	/// The reward amount is passed to the metric event as a separate argument. After logging, a
	/// second tracker call records OfferCompleted with the amount for offerwall rewards, or
	/// VideoCompleted without it.
	/// </summary>
	private void track_reward_granted_metrics(ref RewardInfo info)
	{
		var event_parameters = new Dictionary<string, string>();

		event_parameters[METRIC_PROVIDER_KEY] = info.m_provider_name ?? string.Empty;
		event_parameters[METRIC_PLACEMENT_KEY] = info.m_placement_alias ?? string.Empty;
		event_parameters[METRIC_REWARD_DATA_KEY] = info.m_additional_data ?? string.Empty;

		string additional_data = string.Empty;
		if (m_additional_event_data_incentivized != null &&
			m_additional_event_data_incentivized.Count > 0)
		{
			additional_data = m_additional_event_data_incentivized.to_json();
		}
		event_parameters[METRIC_ADDITIONAL_DATA_KEY] = additional_data;

		Metrics.track_event(new MetricEventData("RewardGranted", "Monetization", info.m_is_offerwall ?
			"Offerwall" : "Video", event_parameters, info.m_reward_amount), MetricsLevel.Vital);

		if (info.m_is_offerwall)
		{
			AppsFlyer.track_event("OfferCompleted", info.m_reward_amount);
		}
		else
		{
			AppsFlyer.track_event("VideoCompleted");
		}
	}

	/// <summary>
	/// Same fields as the granted metrics plus the error text; no amount is passed.
	/// </summary>
	private void track_reward_failure_metrics(ref RewardInfo info)
	{
		var event_parameters = new Dictionary<string, string>();

		event_parameters[METRIC_PROVIDER_KEY] = info.m_provider_name ?? string.Empty;
		event_parameters[METRIC_PLACEMENT_KEY] = info.m_placement_alias ?? string.Empty;
		event_parameters[METRIC_ERROR_KEY] = info.m_error_message ?? string.Empty;
		event_parameters[METRIC_REWARD_DATA_KEY] = info.m_additional_data ?? string.Empty;

		string additional_data = string.Empty;
		if (m_additional_event_data_incentivized != null &&
			m_additional_event_data_incentivized.Count > 0)
		{
			additional_data = m_additional_event_data_incentivized.to_json();
		}
		event_parameters[METRIC_ADDITIONAL_DATA_KEY] = additional_data;

		Metrics.track_event(new MetricEventData("RewardFailed", "Monetization", info.m_is_offerwall ?
			"Offerwall" : "Video", event_parameters), MetricsLevel.Vital);
	}

	/// <summary>
	/// Missing keys become empty strings and the amount defaults to 0. Example: REWARD_AMOUNT "25"
	/// yields 25 and no failure; "25.5" or a non-string value fails, leaving 0 and a failure
	/// message that includes the raw text. An empty failure text is replaced by a generic message,
	/// so a payload carrying that key always ends with a non-empty error.
	/// </summary>
	private RewardInfo parse_reward_info(string json_data)
	{
		string provider_name = string.Empty;
		string placement_alias = string.Empty;
		string placement_id = string.Empty;
		int reward_amount = 0;
		string failure_message = string.Empty;

		Hashtable obj = (JSONUtility.decode_json(json_data)) as Hashtable;

		provider_name = obj.ContainsKey(JSON_PROVIDER_NAME_KEY) ? obj[JSON_PROVIDER_NAME_KEY] as string : string.Empty;
		placement_alias = obj.ContainsKey(JSON_PLACEMENT_ALIAS_KEY) ? obj[JSON_PLACEMENT_ALIAS_KEY] as string : string.Empty;
		// The placement id comes from the current incentivized provider, not from the payload, and
		// is "unknown" when no provider is selected.
		placement_id = m_incentivized_provider != null ? m_incentivized_provider.m_placement_id : "unknown";

		if (obj.ContainsKey(JSON_REWARD_AMOUNT_KEY))
		{
			// Make sure reward amount is an integer
			string reward_amount_as_string = obj[JSON_REWARD_AMOUNT_KEY] as string;
			// Int32.TryParse sets reward_amount to 0 when it fails; an empty string skips the
			// parse and keeps the earlier 0.
			bool converted_to_int = !string.IsNullOrEmpty(reward_amount_as_string) && Int32.TryParse(reward_amount_as_string, out reward_amount);
			if (!converted_to_int)
			{
				failure_message = "Reward string failed to parse into an integer. String: " + reward_amount_as_string;
			}
		}
		else if (obj.ContainsKey(JSON_REWARD_FAILED_MESSAGE_KEY))
		{
			failure_message = obj[JSON_REWARD_FAILED_MESSAGE_KEY] as string;
			if (string.IsNullOrEmpty(failure_message))
			{
				failure_message = "Unknown reward error; failure message was not provided";
			}
		}

		//optional
		string additional_data = string.Empty;
		if (obj.ContainsKey(JSON_ADDITIONAL_DATA_KEY))
		{
			additional_data = obj[JSON_ADDITIONAL_DATA_KEY] as string;
			if (string.IsNullOrEmpty(additional_data))
			{
				additional_data = string.Empty;
			}
		}

		// The offerwall flag is derived from the provider name through is_offerwall.
		return new RewardInfo(provider_name, placement_alias, placement_id, is_offerwall(provider_name), reward_amount, failure_message, additional_data);
	}

	/// <summary>
	/// Callbacks for other providers are ignored. With current provider "Net" and placement id "7",
	/// both "Net_7" and "Net_9" pass, the second by its prefix, while "Other_7" returns early. A
	/// passing callback tries the next provider; only when none is left is the ad marked inactive,
	/// the banner allowed back and the failed event raised.
	/// </summary>
	public void incentivized_failed_to_load_listener(string provider_and_placement)
	{
		if (m_incentivized_mediation == null || m_incentivized_provider == null)
		{
			return;
		}

		string provider_and_placement_string = m_incentivized_provider.m_provider + "_" + m_incentivized_provider.m_placement_id;
		if ((provider_and_placement_string != provider_and_placement) && !provider_and_placement.StartsWith(m_incentivized_provider.m_provider))
		{
			return;
		}

		if (!try_next_incentivized())
		{
			m_incentivized_is_active = false;
			show_banner_internal();
			if (incentivized_failed_event != null)
			{
				string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
				incentivized_failed_event(provider_and_placement_array[0], provider_and_placement_array[1]);
			}
		}
	}

	/// <summary>
	/// Only forwards the callback to game code; metrics for the same callbacks are recorded by the
	/// separate track_* listeners.
	/// </summary>
	public void incentivized_loaded_listener(string provider_and_placement)
	{
		if (incentivized_loaded_event != null)
		{
			string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
			incentivized_loaded_event(provider_and_placement_array[0], provider_and_placement_array[1]);
		}
	}

	public void incentivized_displayed_listener(string provider_and_placement)
	{
		if (incentivized_displayed_event != null)
		{
			string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
			incentivized_displayed_event(provider_and_placement_array[0], provider_and_placement_array[1]);
		}
	}

	public void incentivized_clicked_listener(string provider_and_placement)
	{
	}

	/// <summary>
	/// Clears the active flag and lets the banner show again before game code hears of the
	/// dismissal, so handlers already see the final state.
	/// </summary>
	public void incentivized_dismissed_listener(string provider_and_placement)
	{
		m_incentivized_is_active = false;
		show_banner_internal();
		if (incentivized_dismissed_event != null)
		{
			string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
			incentivized_dismissed_event(provider_and_placement_array[0], provider_and_placement_array[1]);
		}
	}

	/// <summary>
	/// A payload that parsed with an error, either a bad amount or a failure message, raises the
	/// failed-to-grant event instead of the granted one. Metrics for it are recorded by
	/// track_incentivized_reward_granted_listener.
	/// </summary>
	public void incentivized_reward_granted_listener(string reward_granted_json)
	{
		RewardInfo info = parse_reward_info(reward_granted_json);
		if (string.IsNullOrEmpty(info.m_error_message))
		{
			if (s_reward_granted_event != null)
			{
				s_reward_granted_event(ref info);
			}
		}
		else
		{
			// This case should ideally never happen as the underlying ad SDK should pass us failure message via failed-to-grant rather than reward_granted listener.
			// Only relevant for Tapjoy offerwall rewards.

			if (s_reward_failed_to_grant_event != null)
			{
				s_reward_failed_to_grant_event(ref info);
			}
		}
	}

	/// <summary>
	/// Handlers run before the failure metric, and because info is passed by reference, any change
	/// they make is what gets logged.
	/// </summary>
	public void incentivized_reward_failed_to_grant_listener(string reward_failed_json)
	{
		RewardInfo info = parse_reward_info(reward_failed_json);
		if (s_reward_failed_to_grant_event != null)
		{
			s_reward_failed_to_grant_event(ref info);
		}

		track_reward_failure_metrics(ref info);
	}

	public void track_incentivized_failed_to_load_listener(string provider_and_placement)
	{
		track_incentivized_metrics(provider_and_placement, "FailedToLoad", MetricsLevel.Normal);
	}

	public void track_incentivized_loaded_listener(string provider_and_placement)
	{
	}

	public void track_incentivized_already_loaded_listener(string provider_and_placement)
	{
	}

	public void track_incentivized_displayed_listener(string provider_and_placement)
	{
		track_incentivized_metrics(provider_and_placement, "Displayed", MetricsLevel.Vital);
	}

	public void track_incentivized_clicked_listener(string provider_and_placement)
	{
		track_incentivized_metrics(provider_and_placement, "Pressed", MetricsLevel.Vital);
	}

	public void track_incentivized_dismissed_listener(string provider_and_placement)
	{
		track_incentivized_metrics(provider_and_placement, "Dismissed", MetricsLevel.Normal);
	}

	public void track_incentivized_reward_granted_listener(string reward_granted_json)
	{
		// Uses the same empty-error rule as incentivized_reward_granted_listener to pick between
		// granted and failure metrics.
		RewardInfo info = parse_reward_info(reward_granted_json);

		if (string.IsNullOrEmpty(info.m_error_message))
		{
			track_reward_granted_metrics(ref info);
		}
		else
		{
			// This case should ideally never happen as the underlying ad SDK should pass us failure message via failed-to-grant rather than reward_granted listener.
			// Only relevant for Tapjoy offerwall rewards.

			track_reward_failure_metrics(ref info);
		}
	}

	public void track_incentivized_reward_failed_to_grant_listener(string reward_failed_json)
	{
		RewardInfo info = parse_reward_info(reward_failed_json);

		track_reward_failure_metrics(ref info);
	}

	public bool is_incentivized_active()
	{
		return m_incentivized_is_active;
	}

	/// <summary>
	/// Offerwall detection is a substring test on the provider name; null or empty names are never
	/// offerwall.
	/// </summary>
	private bool is_offerwall(string provider_name)
	{
		return !string.IsNullOrEmpty(provider_name) && provider_name.Contains("Tapjoy");
	}

	public void request_interstitial(string json)
	{
		Hashtable obj = (JSONUtility.decode_json(json)) as Hashtable;

		string ad_unit_name = obj[JSON_PROVIDER_NAME_KEY] as string;
		// Unlike the banner and incentivized versions, this returns without forwarding when no
		// interstitial provider is selected.
		if (m_interstitial_provider == null)
		{
			return;
		}
		obj[JSON_PLACEMENT_ID_KEY] = m_interstitial_provider.m_placement_id;
		if (!obj.ContainsKey(JSON_PLACEMENT_ALIAS_KEY) && m_interstitial_mediation != null)
		{
			obj[JSON_PLACEMENT_ALIAS_KEY] = m_interstitial_mediation.m_placement_alias;
		}

		foreach (AdWrapperBase sdk in m_list_sdks)
		{
			if (sdk.get_identity().Equals(ad_unit_name))
			{
				sdk.create_platform_interstitial(obj);
			}
		}
	}

	public void init_interstitials()
	{
		// Pause and resume reach only the SDK of the current interstitial provider; resume also
		// checks for an abandoned quit.
		SessionManager.OnApplicationPauseEvent += new Action<bool>(on_application_pause_interstitials);
		SessionManager.OnApplicationResumeEvent += new Action<bool>(on_application_resume_interstitials);
	}

	private void on_application_pause_interstitials(bool should_start_new_session)
	{
		call_interstitial_paused();
	}

	private void call_interstitial_paused()
	{
		if (m_interstitial_mediation == null || m_interstitial_provider == null)
		{
			return;
		}
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IInterstitial))
			{
				continue;
			}

			if (item.get_identity() == m_interstitial_provider.m_provider)
			{
				(item as IInterstitial).on_pause();
				break;
			}
		}
	}

	private void on_application_resume_interstitials(bool should_start_new_session)
	{
		// SDKs are unpaused first. Then, on Android with a quit pending, a resume after quit_game
		// at time T cancels the quit if it comes at T+25 s, but not if it comes at T+12 s, since
		// the cutoff is 20 seconds.
		call_interstitial_unpaused();

		if (Platforms.platform == Platform.Android && QuitOnInterstitial) // Can't ever get here without Quit_On_Interstitial passing it's variable and lifetime management here.
		{
			if (DateTime.Now > QuitTime.AddSeconds(MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT))
			{
				on_user_avoided_quit_interstitial();
			}
		}
	}

	private void call_interstitial_unpaused()
	{
		if (m_interstitial_mediation == null || m_interstitial_provider == null)
		{
			return;
		}
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IInterstitial))
			{
				continue;
			}

			if (item.get_identity() == m_interstitial_provider.m_provider)
			{
				(item as IInterstitial).on_unpause();
				break;
			}
		}
	}

	/// <summary>
	/// Same flow as cache_incentivized, using the interstitial fields and IInterstitial SDKs.
	/// </summary>
	public bool cache_interstitial(string placement_alias)
	{
		if (m_curr_profile == null)
			return false;

		m_interstitial_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Interstitial);
		if (m_interstitial_mediation == null)
			return false;

		m_interstitial_mediation.m_cache_placement = true;
		m_interstitial_provider = m_interstitial_mediation.get_first_provider();
		if (m_interstitial_provider == null)
			return false;

		// Find the provider that fufills the interstitial position
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IInterstitial))
			{
				continue;
			}

			if (item.get_identity() == m_interstitial_provider.m_provider)
			{
				(item as IInterstitial).cache(m_interstitial_mediation.m_placement_alias, m_interstitial_provider.m_placement_id);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same provider walk as has_cached_incentivized, checking IInterstitial SDKs.
	/// </summary>
	public bool has_cached_interstitial(string placement_alias)
	{
		if (m_curr_profile == null)
			return false;

		AdMediation mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Interstitial);
		if (mediation == null)
			return false;

		AdProvider provider = mediation.get_first_provider();
		if (provider == null)
			return false;

		while (provider != null)
		{
			foreach (AdWrapperBase item in m_list_sdks)
			{
				if (!(item is IInterstitial))
				{
					continue;
				}

				if (item.get_identity() != provider.m_provider)
				{
					continue;
				}

				bool cached = (item as IInterstitial).has_cached(provider.m_placement_id);
				if (cached)
				{
					return true;
				}
			}

			provider = mediation.get_next_provider();
		}

		return false;
	}

	/// <summary>
	/// quit_game relies on this returning false when nothing could be shown, so that it exits at
	/// once.
	/// </summary>
	public bool show_interstitial(string placement_alias, Dictionary<string, string> additional_data = null)
	{
		if (m_curr_profile == null)
			return false;

		m_interstitial_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Interstitial);
		if (m_interstitial_mediation == null)
			return false;

		m_interstitial_mediation.m_cache_placement = false;
		m_interstitial_provider = m_interstitial_mediation.get_first_provider();
		if (m_interstitial_provider == null)
			return false;

		m_additional_event_data_interstitial = additional_data;

		// Find the provider that fufills the interstitial position
		foreach (AdWrapperBase item in m_list_sdks)
		{
			if (!(item is IInterstitial))
			{
				continue;
			}

			if (item.get_identity() == m_interstitial_provider.m_provider)
			{
				m_interstitial_is_active = true;
				hide_banner_internal();
				(item as IInterstitial).show(m_interstitial_mediation.m_placement_alias, m_interstitial_provider.m_placement_id);

				return true;
			}
		}

		return false;
	}

	private bool try_next_interstitial()
	{
		if (m_interstitial_mediation == null)
		{
			return false;
		}

		m_interstitial_provider = m_interstitial_mediation.get_next_provider();
		if (m_interstitial_provider != null)
		{
			// Find the provider that fufills the interstitial position
			foreach (AdWrapperBase item in m_list_sdks)
			{
				if (!(item is IInterstitial))
				{
					continue;
				}

				if (item.get_identity() == m_interstitial_provider.m_provider)
				{
					if (!m_interstitial_mediation.m_cache_placement)
					{
						(item as IInterstitial).show(m_interstitial_mediation.m_placement_alias, m_interstitial_provider.m_placement_id);
					}
					else
					{
						(item as IInterstitial).cache(m_interstitial_mediation.m_placement_alias, m_interstitial_provider.m_placement_id);
					}

					return true;
				}
			}
		}

		// No further provider can be tried here, so with a quit pending the application quits now;
		// no interstitial will dismiss to trigger the quit.
		if (QuitOnInterstitial)
		{
			Application.Quit();
		}
		
		return false;
	}

	/// <summary>
	/// Logged under category Ads, subtype Interstitial, with provider and placement split as in the
	/// incentivized metrics.
	/// </summary>
	private void track_interstitial_metrics(string provider_and_placement, string action_type, MetricsLevel level)
	{
		if (string.IsNullOrEmpty(provider_and_placement))
		{
			return;
		}
		if (string.IsNullOrEmpty(action_type))
		{
			return;
		}

		string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);

		var event_parameters = new Dictionary<string, string>();
		event_parameters[METRIC_PROVIDER_KEY] = provider_and_placement_array[0];
		event_parameters[METRIC_PLACEMENT_KEY] = provider_and_placement_array[1];

		string additional_data = string.Empty;
		if (m_additional_event_data_interstitial != null &&
			m_additional_event_data_interstitial.Count > 0)
		{
			additional_data = m_additional_event_data_interstitial.to_json();
		}
		event_parameters[METRIC_ADDITIONAL_DATA_KEY] = additional_data;

		Metrics.track_event(new MetricEventData(action_type, "Ads", "Interstitial", event_parameters), level);
	}

	/// <summary>
	/// Same provider filter and fallback as the incentivized listener; when providers run out with
	/// a quit pending, try_next_interstitial has already asked the application to quit.
	/// </summary>
	public void interstitial_failed_to_load_listener(string provider_and_placement)
	{
		if (m_interstitial_mediation == null || m_interstitial_provider == null)
		{
			return;
		}

		string provider_and_placement_string = m_interstitial_provider.m_provider + "_" + m_interstitial_provider.m_placement_id;
		if ((provider_and_placement_string != provider_and_placement) && !provider_and_placement.StartsWith(m_interstitial_provider.m_provider))
		{
			return;
		}

		if (!try_next_interstitial())
		{
			m_interstitial_is_active = false;
			show_banner_internal();
			if (interstitial_failed_event != null)
			{
				string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
				interstitial_failed_event(provider_and_placement_array[0], provider_and_placement_array[1]);
			}
		}
	}

	public void interstitial_loaded_listener(string provider_and_placement)
	{
		if (interstitial_loaded_event != null)
		{
			string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
			interstitial_loaded_event(provider_and_placement_array[0], provider_and_placement_array[1]);
		}
	}

	public void interstitial_displayed_listener(string provider_and_placement)
	{
		if (interstitial_displayed_event != null)
		{
			string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
			interstitial_displayed_event(provider_and_placement_array[0], provider_and_placement_array[1]);
		}
	}

	public void interstitial_clicked_listener(string provider_and_placement)
	{
	}

	public void interstitial_dismissed_listener(string provider_and_placement)
	{
		// A pending quit is acted on before the state reset and the dismissed event below.
		if (QuitOnInterstitial)
		{
			Application.Quit();
		}

		m_interstitial_is_active = false;
		show_banner_internal();
		if (interstitial_dismissed_event != null)
		{
			string[] provider_and_placement_array = split_provider_and_placement(provider_and_placement);
			interstitial_dismissed_event(provider_and_placement_array[0], provider_and_placement_array[1]);
		}
	}

	public void track_interstitial_failed_to_load_listener(string provider_and_placement)
	{
		track_interstitial_metrics(provider_and_placement, "FailedToLoad", MetricsLevel.Normal);
	}

	public void track_interstitial_loaded_listener(string provider_and_placement)
	{
	}

	public void track_interstitial_already_loaded_listener(string provider_and_placement)
	{
	}

	public void track_interstitial_displayed_listener(string provider_and_placement)
	{
		track_interstitial_metrics(provider_and_placement, "Displayed", MetricsLevel.Vital);
	}

	public void track_interstitial_clicked_listener(string provider_and_placement)
	{
		track_interstitial_metrics(provider_and_placement, "Pressed", MetricsLevel.Vital);
	}

	public void track_interstitial_dismissed_listener(string provider_and_placement)
	{
		track_interstitial_metrics(provider_and_placement, "Dismissed", MetricsLevel.Normal);
	}

	public bool is_interstitial_active()
	{
		return m_interstitial_is_active;
	}

	private void on_user_avoided_quit_interstitial()
	{
		// Clearing the flag makes a running timeout coroutine stop at its next one-second check
		// instead of quitting.
		QuitOnInterstitial = false;
		if (interstitial_quit_cancelled_event != null)
		{
			interstitial_quit_cancelled_event();
		}
	}

	/// <summary>
	/// For the ability to quit the game but show an interstitial first.
	/// </summary>
	public void quit_game()
	{
		// QuitTime is refreshed even on a repeated call, which moves the Android resume cutoff
		// forward.
		QuitTime = DateTime.Now;
		if (QuitOnInterstitial)
		{
			// We're already on it
			return;
		}

		if (!NetworkStateManager.isConnected)
		{
			// Just Quit it otherwise
			Application.Quit();
			return;
		}

		// Set before show_interstitial, so the dismiss and fallback paths triggered by that show
		// already see a pending quit.
		QuitOnInterstitial = true;

		// If nothing is shown the application is asked to quit at once; the timeout coroutine is
		// still started afterwards.
		if (!show_interstitial(QuitInterstitialPlacement))
		{
			Application.Quit();
		}
		// For Android, start a timer to Quit anyway if the user avoids the interstitial / hits back early
		StartCoroutine(quitting_timeout_coroutine());
	}

	/// <summary>
	/// Counts whole seconds: after five one-second waits with the flag still set it quits, and if
	/// the flag is cleared it stops at the next check. A start while one loop runs does nothing
	/// because of m_quitting_timer_running.
	/// </summary>
	IEnumerator quitting_timeout_coroutine()
	{
		if (!m_quitting_timer_running)
		{
			m_quitting_timer_running = true;

			int quitting_popup_timer = 0;

			while (quitting_popup_timer < SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL)
			{
				yield return new WaitForSeconds(1.0f); // since this coroutine is started from user's action (pressing back button on android or quit button on the alert popup), time scale should be always == 1.0f here
				if (!QuitOnInterstitial)
				{
					m_quitting_timer_running = false;
					yield break;
				}
				quitting_popup_timer++;
			}
			m_quitting_timer_running = false;
			Application.Quit();
		}
	}
}
