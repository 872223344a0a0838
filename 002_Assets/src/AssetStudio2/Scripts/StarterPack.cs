/*
 * Runs a timed starter-pack offer: a window of NUM_HOURS_ACTIVE (8) hours whose end date is stored
 * in SaveSystem, followed by a number of grab attempts the player must make before another window
 * can open. on_setup subscribes the listeners, and the first login then runs init once. init skips
 * players who own an IAP product or lack the Boost capsule, and starts a window only when no grabs
 * are owed. check_for_end, reached from is_active and init, deletes an expired end date and loads
 * the next grab requirement. Grab-attempt changes count down that requirement, and a purchase
 * deletes the end date.
 */
using UnityEngine;
using System;

public class StarterPack
{
	private static StarterPack s_instance = new StarterPack();
	public static event Action on_starter_pack_initialized_event;
	private const string DATE_END_SAVE_KEY = "StarterPack::DateEnd";
	private const string GRABS_REQUIRED_SAVE_KEY = "StarterPack::GrabsRequired";
	private const string GRABS_INDEX_SAVE_KEY = "StarterPack::GrabsIndex";

	public static StarterPack Instance
	{
		get
		{
			return s_instance;
		}
	}

	/// <summary>
	/// Negative once End has passed.
	/// </summary>
	public TimeSpan TimeRemaining
	{
		get { return End - NetworkTime.ProjectedDate; }
	}

	public DateTime End
	{
		get { return SaveSystem.get_date(DATE_END_SAVE_KEY); }
		private set { SaveSystem.set_date(DATE_END_SAVE_KEY, value); }
	}

    private const int NUM_HOURS_ACTIVE = 8;
	public int GrabsRequired
	{
		get { return SaveSystem.get_int(GRABS_REQUIRED_SAVE_KEY, 0); }
		private set { SaveSystem.set_int(GRABS_REQUIRED_SAVE_KEY, Mathf.Max(0, value)); }
	}
	public int GrabsIndex
	{
		// Both getter and setter clamp to the requirement table, so the index can never point past
		// its last entry.
		get { return Mathf.Clamp(SaveSystem.get_int(GRABS_INDEX_SAVE_KEY), 0, ABVariables.STARTER_PACK_GRAB_REQUIREMENTS.Value.Length - 1); }
		private set { SaveSystem.set_int(GRABS_INDEX_SAVE_KEY, Mathf.Clamp(value, 0, ABVariables.STARTER_PACK_GRAB_REQUIREMENTS.Value.Length - 1)); }
	}

    public bool is_active()
    {
        // Run first so an expired window is cleared and the next requirement is loaded before the
        // comparison.
        check_for_end();
        return NetworkTime.ProjectedDate < End;
    }

	public void on_setup()
	{
		Main.on_login_event += on_main_login_listener;
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
		Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;
	}

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_start_early()
	{
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.CurrencyLimited, MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyLimited), PlayerResourceSource.IAP);
		GrabsRequired = 0;

        End = NetworkTime.ProjectedDate.AddHours(NUM_HOURS_ACTIVE);

		// Removing before adding keeps the listener from being subscribed twice.
		IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;

		if (StarterPack.on_starter_pack_initialized_event != null)
		{
			StarterPack.on_starter_pack_initialized_event();
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_end_early(float seconds)
	{
		End = NetworkTime.ProjectedDate.AddSeconds(seconds);
	}

	private void init()
    {
		// A player who owns an IAP product gets no window, and any saved end date is dropped.
		if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedProductIAP)
		{
			SaveSystem.delete_key(DATE_END_SAVE_KEY);
			return;
		}

		if (!MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Boost))
		{
			return;
		}

		check_for_end();

		// Grabs are still owed from an earlier window, so no new one starts yet.
		if (GrabsRequired > 0)
		{
			return;
		}

        if (SaveSystem.has_key(DATE_END_SAVE_KEY) == false)
        {
            End = NetworkTime.ProjectedDate.AddHours(NUM_HOURS_ACTIVE);
        }
		

		if (StarterPack.on_starter_pack_initialized_event != null)
		{
			StarterPack.on_starter_pack_initialized_event();
		}
	}

	private void check_for_end()
	{
		// An End no later than default(DateTime) is treated as having no window at all.
		if (End > default(DateTime))
		{
			if (End < NetworkTime.ProjectedDate)
			{
				SaveSystem.delete_key(DATE_END_SAVE_KEY);
				int[] requirements = ABVariables.STARTER_PACK_GRAB_REQUIREMENTS.Value;
				// The postfix reads the clamped index and then stores index+1 through the clamping
				// setter. With a three-entry table, the expiries read entries 0, 1 and 2, and
				// every later expiry reuses entry 2.
				GrabsRequired = requirements[GrabsIndex++];
			}
		}
	}

	private void on_main_login_listener()
	{
		Main.on_login_event -= on_main_login_listener;
		init();
	}

	private void on_purchase_successful_listener(IAPOffer offer)
	{
		IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
		SaveSystem.delete_key(DATE_END_SAVE_KEY);
	}

	private void on_grab_attempts_changed_listener(int delta)
	{
		// Ignored while a window is saved, or before the first expiry has moved the index past 0.
		if (GrabsIndex == 0 || SaveSystem.has_key(DATE_END_SAVE_KEY))
		{
			return;
		}

		// The setter floors at zero: 5 owed with a delta of 7 stores 0.
		GrabsRequired -= delta;
	}
}
