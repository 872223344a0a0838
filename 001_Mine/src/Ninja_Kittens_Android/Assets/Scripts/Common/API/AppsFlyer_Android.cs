/*
 * Wraps a Java class through Unity's JNI bridge and calls its static methods by name. Each wrapper
 * passes its arguments straight through, and the overload that takes a value maps to a separately
 * named Java method.
 */
using UnityEngine;

public class AppsFlyer_Android
{
	private static AndroidJavaClass s_plugin_class;

	private static AndroidJavaObject PluginInstance
	{
		get
		{
			// The class handle is created on first use and kept in the static field, so later
			// calls skip the class lookup.
			if (s_plugin_class == null)
			{
				s_plugin_class = new AndroidJavaClass("com.dalratec.GCAppsFlyer");
			}
			return s_plugin_class;
		}
	}

	///
	/// Interface
	/// 
	
	public static void initialize(string app_id, string advertiser_id)
	{
		PluginInstance.CallStatic("initialize", app_id, advertiser_id);
	}
	
	public static void track_event(string event_name)
	{
		PluginInstance.CallStatic("track_event", event_name);
	}

	public static void track_event(string event_name, int event_value)
	{
		PluginInstance.CallStatic("track_event_with_value", event_name, event_value);
	}
	
	public static void track_purchase(float revenue_amount)
	{
		// A C# float reaches Java as a float argument, so the Java method must accept float.
		PluginInstance.CallStatic("track_purchase", revenue_amount);
	}

	public static void track_player_level(int level)
	{
		PluginInstance.CallStatic("track_player_level", level);
	}
}
