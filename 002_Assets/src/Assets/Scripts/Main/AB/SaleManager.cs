/*
 * Tracks how long each configured sale has left, taking its end date from an A/B string variable
 * when online and from a saved copy otherwise. setup registers the sale, computes its time and
 * subscribes to date, variable and connection events, each of which recomputes it. An active sale
 * runs one countdown coroutine that ticks every half second, re-fetches at zero and then raises
 * on_sale_change_event with false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaleManager : MonoBehaviourSingleton<SaleManager>
{
	public enum SaleType
	{
		Invalid = -1,
		TapjoySale = 0
	}

	private class SaleInfo
	{
		public ABVariableString ABVariableConnection;

		public float TimeRemaining;

		public bool IsCoroutineStarted;

		public bool IsActive
		{
			get
			{
				// Any nonzero remainder counts as active; get_sale_remaining_seconds never returns
				// a value below zero.
				return TimeRemaining != 0f;
			}
		}

		public SaleInfo(ABVariableString connection)
		{
			ABVariableConnection = connection;
		}
	}

	public const float TIMER_POLL_RATE = 0.5f;

	private const string SALE_TIME_SAVE_KEY_PREFIX = "SalesManager::";

	private Dictionary<SaleType, SaleInfo> m_sale_info_table = new Dictionary<SaleType, SaleInfo>();

	public static event Action<SaleType, bool> on_sale_change_event;

	public void setup()
	{
		m_sale_info_table[SaleType.TapjoySale] = new SaleInfo(ABVariables.TAPJOY_SALE_END_DATE);
		fetch_seconds();
		IAPManager.Instance.process_sales();
		NetworkTime.on_date_query_success_event += on_date_changed_listener;
		ABTestManager.OnDownloadsFinished += on_variables_changed_listener;
		NetworkStateManager.OnConnectedEvent += on_connection_changed_listener;
	}

	private float get_sale_remaining_seconds(SaleType sale_type)
	{
		float value = 0f;
		// The saved date defaults to the current UTC time, which gives zero seconds when nothing
		// is stored.
		DateTime date = SaveSystem.get_date("SalesManager::" + sale_type, DateTime.UtcNow);
		DateTime now = DateTime.UtcNow;
		if (NetworkStateManager.isConnected)
		{
			SaleInfo sale_info;
			// When online, a parsable A/B date is saved and the network's projected time replaces
			// the device clock. A failed parse leaves date as DateTime.MinValue, which also gives
			// zero.
			if (m_sale_info_table.TryGetValue(sale_type, out sale_info) && DateTime.TryParse(sale_info.ABVariableConnection.Value, out date))
			{
				SaveSystem.set_date("SalesManager::" + sale_type, date);
			}
			now = NetworkTime.ProjectedDate;
		}
		if (now < date)
		{
			// An end of 10:00:30 against a current time of 10:00:00 gives 30 seconds.
			TimeSpan timeSpan = date - now;
			value = (float)timeSpan.TotalSeconds;
		}
		return Mathf.Max(value, 0f);
	}

	private void fetch_seconds()
	{
		foreach (KeyValuePair<SaleType, SaleInfo> item in m_sale_info_table)
		{
			item.Value.TimeRemaining = get_sale_remaining_seconds(item.Key);
			if (item.Value.IsActive && !item.Value.IsCoroutineStarted)
			{
				// Setting the flag before starting keeps the coroutine's own fetch_seconds call
				// from starting a second timer.
				item.Value.IsCoroutineStarted = true;
				CoroutineManager.Instance.start_coroutine(this, item.Key.ToString(), timer_decay_coroutine(item.Key));
				if (SaleManager.on_sale_change_event != null)
				{
					SaleManager.on_sale_change_event(item.Key, item.Value.IsActive);
				}
			}
		}
	}

	private IEnumerator timer_decay_coroutine(SaleType sale_type)
	{
		fetch_seconds();
		SaleInfo sale_info;
		if (!m_sale_info_table.TryGetValue(sale_type, out sale_info))
		{
			yield break;
		}
		while (sale_info.TimeRemaining > 0f)
		{
			// The remainder drops by the poll interval each tick; on reaching zero it is
			// re-fetched, which can extend the loop if the end date moved.
			sale_info.TimeRemaining -= 0.5f;
			yield return new WaitForSeconds(0.5f);
			if (sale_info.TimeRemaining <= 0f)
			{
				fetch_seconds();
			}
		}
		yield return new WaitForSeconds(0.5f);
		on_timer_complete(sale_type);
	}

	private void on_timer_complete(SaleType sale_type)
	{
		SaleInfo value;
		if (!m_sale_info_table.TryGetValue(sale_type, out value))
		{
			return;
		}
		// Clearing both fields lets a later fetch_seconds start a new countdown.
		value.TimeRemaining = 0f;
		value.IsCoroutineStarted = false;
		IAPManager.Instance.process_sales();
		if (SaleManager.on_sale_change_event != null)
		{
			SaleManager.on_sale_change_event(sale_type, false);
		}
	}

	private void on_variables_changed_listener()
	{
		refresh_timer();
	}

	private void on_date_changed_listener(DateTime date_update)
	{
		refresh_timer();
	}

	private void on_connection_changed_listener(bool is_connected)
	{
		if (is_connected)
		{
			refresh_timer();
		}
	}

	private void refresh_timer()
	{
		fetch_seconds();
		IAPManager.Instance.process_sales();
		if (SaleManager.on_sale_change_event != null)
		{
			// Unlike fetch_seconds, which reports only newly started sales, this broadcasts every
			// sale's state.
			foreach (KeyValuePair<SaleType, SaleInfo> item in m_sale_info_table)
			{
				SaleManager.on_sale_change_event(item.Key, item.Value.IsActive);
			}
		}
	}

	public float get_sale_display_time(SaleType sale_type)
	{
		SaleInfo value;
		if (!m_sale_info_table.TryGetValue(sale_type, out value))
		{
			return 0f;
		}
		return value.TimeRemaining;
	}

	public bool is_sale_active(SaleType sale_type)
	{
		if (sale_type == SaleType.Invalid)
		{
			return false;
		}
		return get_sale_display_time(sale_type) > 0f;
	}

	private void Awake()
	{
		MonoBehaviourSingleton<SaleManager>.Instance = this;
	}
}
