/*
 * Keeps a running estimate of the current date, anchored to a date reported by NetworkStateManager
 * and saved across runs in PlayerPrefs. initialize() hooks session, network and per-frame events
 * once, restores the last saved date and starts a query. Answers arrive in on_date_set_listener,
 * which accepts a date only if it is later than the last confirmed one, then raises the success or
 * fail event. While connected without an accepted date, the update listener re-queries every
 * REQUERY_SECONDS, and pause or quit save the projected date.
 */
using UnityEngine;
using System;

public class NetworkTime : MonoBehaviour
{
	#region Constants

	private const string              LAST_NETWORK_CONNECT_DATE_KEY = "NetworkStateManager::LastNetworkDate";
	/// <summary>
	/// Seconds of summed frame deltas before a connected client with no accepted date queries
	/// again.
	/// </summary>
	private const float               REQUERY_SECONDS = 120.0f;

	#endregion

	#region Static Member Data

	private static bool               s_is_initialized              = false;
	private static float              s_query_heartbeat             = 0.0f;

	#endregion

	#region Static Interface

	public static event Action<DateTime> on_date_query_success_event;
	public static event Action           on_date_query_fail_event;

	public static bool                   IsLoginDateSet            { get; private set; }
	public static DateTime               LastConfirmedDate         { get; private set; }
	public static float                  TimeOfLastConfirmedDate   { get; private set; }
	public static DateTime               ProjectedDate             
	{ 
		get 
		{		
			if (!IsLoginDateSet)
			{
				// MinValue signals that no date has been accepted yet.
				return DateTime.MinValue;
			}
			
			// Adds whole seconds of Time.time since acceptance: confirmed at Time.time 10.0 and
			// read at 75.6, the fraction is floored and 65 seconds are added.
			TimeSpan time_difference = new TimeSpan(0, 0, Mathf.FloorToInt(Time.time - TimeOfLastConfirmedDate));
			return LastConfirmedDate.Add(time_difference);
		}
	}

	public static void initialize()
	{
		// The guard keeps the listeners below from being subscribed twice.
		if (s_is_initialized == true)
		{
			return;
		}

		SessionManager.OnApplicationResumeEvent 	+= on_application_resume_listener;
		SessionManager.OnApplicationPauseEvent 		+= on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent       += on_application_quit_listener;
		
		NetworkStateManager.OnConnectedEvent      += on_network_connected_listener;
		NetworkStateManager.on_date_set_event     += on_date_set_listener;

		UnityEventManager.Instance.on_unity_update_event += on_unity_update_listener;

		// The default is MinValue's binary form, so a missing key parses back to MinValue; an
		// unparsable or out-of-range stored value also leaves MinValue.
		long to_binary = DateTime.MinValue.ToBinary();
		string last_network_connect = PlayerPrefs.GetString(NetworkTime.LAST_NETWORK_CONNECT_DATE_KEY, to_binary.ToString());

		DateTime result_date = DateTime.MinValue;
		if (long.TryParse(last_network_connect, out to_binary))
		{
			try
			{
				result_date = DateTime.FromBinary(to_binary);
			}
			catch (Exception) {}
		}

		// Only the date is restored, not IsLoginDateSet, so it serves as the floor a fresh network
		// date must exceed.
		LastConfirmedDate = result_date;

		update_network_date();

		s_is_initialized = true;
	}
	
	public static void update_network_date()
	{
		// Restarts the retry countdown used by the update listener.
		s_query_heartbeat = 0.0f;

		if (NetworkStateManager.isConnected)
		{
			NetworkStateManager.query_network_date();
		}
		else if (on_date_query_fail_event != null)
		{
			IsLoginDateSet = false;
			on_date_query_fail_event();
		}	
	}

	private static void on_unity_update_listener(float delta_time)
	{
		// Each frame adds its delta until the total reaches REQUERY_SECONDS; update_network_date
		// then resets it to zero.
		if (NetworkStateManager.isConnected && IsLoginDateSet == false)
		{
			if (s_query_heartbeat < REQUERY_SECONDS)
			{
				s_query_heartbeat += delta_time;
			}
			else
			{
				NetworkTime.update_network_date();
			}
		}	
	}

	private static void on_network_connected_listener(bool is_connected)
	{
		if (is_connected == true)
		{
			NetworkTime.update_network_date();
		}
	}

	private static void on_application_resume_listener(bool new_session)
	{
		// Clearing the flag makes the pre-pause projection unavailable until a fresh query is
		// accepted.
		IsLoginDateSet = false;
		update_network_date();
	}

	private static void on_application_pause_listener(bool new_session)
	{
		save_last_confirmed_date();
	}

	private static void on_application_quit_listener()
	{
		save_last_confirmed_date();
	}

	private static void on_date_set_listener(DateTime date)
	{
		// With automation enabled, the device UTC clock replaces the reported date.
		if(Singleton<Automation>.Instance.IsEnabled)
		{
			date = DateTime.UtcNow; 
		}
		
		s_query_heartbeat = 0.0f;
		// A date not later than the stored one is rejected: stored 12:00 and reported 11:59 fails,
		// yet 11:59 still becomes LastConfirmedDate, so the next report is compared against it.
		if (LastConfirmedDate >= date)
		{
			IsLoginDateSet = false;
			LastConfirmedDate = date;

			if (on_date_query_fail_event != null)
			{
				on_date_query_fail_event();
			}

			return;
		}
		else
		{
			LastConfirmedDate = date;
			// Anchors ProjectedDate's elapsed-time count to this moment.
			TimeOfLastConfirmedDate = Time.time;
			IsLoginDateSet = true;

			save_last_confirmed_date();
			
			if (on_date_query_success_event != null)
			{
				on_date_query_success_event(LastConfirmedDate);
			}
		}
	}

	private static void save_last_confirmed_date()
	{
		// Writes only after a date has been accepted, and writes the projection rather than the
		// raw confirmed date.
		if (IsLoginDateSet == true)
		{
			PlayerPrefs.SetString(NetworkTime.LAST_NETWORK_CONNECT_DATE_KEY, ProjectedDate.ToBinary().ToString());
		}
	}

	#endregion
}
