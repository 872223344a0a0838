/*
 * Forwards analytics events to the Android bridge class, but only after initialize has run. Until
 * then every tracking call returns without doing anything, so earlier events are dropped, not
 * queued.
 */
using UnityEngine;

public class AppsFlyer
{
	private static bool s_initialized = false;

	public static void initialize(string advertiser_id)
	{
		string app_id = AppIDs.AppsFlyerDevelopmentKey;

		AppsFlyer_Android.initialize(app_id, advertiser_id);
		// Set only after the plugin call returns, so if that call throws, tracking stays disabled.
		s_initialized = true;
	}

	public static void track_event(string event_name)
	{
		if (!s_initialized)
		{
			return;
		}
		AppsFlyer_Android.track_event(event_name);
	}

	public static void track_event(string event_name, int event_value)
	{
		if (!s_initialized)
		{
			return;
		}
		AppsFlyer_Android.track_event(event_name, event_value);
	}

	public static void track_purchase(string revenue_amount)
	{
		if (!s_initialized)
		{
			return;
		}
		float amount;
		// Parsing uses the current culture; text it cannot parse is dropped without reporting.
		if (!float.TryParse(revenue_amount, out amount))
		{
			return;
		}
		AppsFlyer_Android.track_purchase(amount);
	}

	public static void track_player_level(int level)
	{
		if (!s_initialized){
			return;
		}
		AppsFlyer_Android.track_player_level(level);
	}
}
