/*
 * Shows or hides the sale image and text groups according to whether the configured sale is
 * active, and counts the remaining sale time down on a label. Start and OnEnable sync visibility.
 * Start and the sale-change listener launch a single countdown coroutine through CoroutineManager,
 * guarded by m_coroutine_started. The coroutine ticks every half second, re-reads the time when it
 * reaches zero, and hides the groups once no time remains.
 */
using System;
using System.Collections;
using UnityEngine;

public class DisplayTimer : MonoBehaviour
{
	private const string COROUTINE_LABEL = "DisplayTimerCoroutine";

	private float m_seconds;

	private bool m_coroutine_started;

	[SerializeField]
	protected UILabel m_timer_display;

	[SerializeField]
	protected GameObject m_sale_image_group;

	[SerializeField]
	protected GameObject m_sale_text_group;

	[SerializeField]
	protected SaleManager.SaleType m_what_to_time = SaleManager.SaleType.Invalid;

	private void Start()
	{
		bool is_active = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(m_what_to_time);
		NGUITools.SetActive(m_sale_image_group, is_active);
		NGUITools.SetActive(m_sale_text_group, is_active);
		if (m_timer_display != null && is_active && !m_coroutine_started)
		{
			CoroutineManager.Instance.start_coroutine(this, "DisplayTimerCoroutine", timer_coroutine());
			m_coroutine_started = true;
		}
		// Removing before adding keeps the handler from being registered twice on this instance.
		SaleManager.on_sale_change_event -= on_sale_change_listener;
		SaleManager.on_sale_change_event += on_sale_change_listener;
	}

	private void OnDestroy()
	{
		SaleManager.on_sale_change_event -= on_sale_change_listener;
	}

	private void OnEnable()
	{
		bool is_active = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(m_what_to_time);
		NGUITools.SetActive(m_sale_image_group, is_active);
		NGUITools.SetActive(m_sale_text_group, is_active);
	}

	private void fetch_seconds()
	{
		m_seconds = MonoBehaviourSingleton<SaleManager>.Instance.get_sale_display_time(m_what_to_time);
	}

	private IEnumerator timer_coroutine()
	{
		fetch_seconds();
		while (m_seconds > 0f)
		{
			m_seconds -= 0.5f;
			m_timer_display.text = build_timer(m_seconds);
			yield return new WaitForSeconds(0.5f);
			// At zero the remaining time is read again, so a renewed sale keeps counting; the loop
			// ends only when the fetched value is not positive.
			if (m_seconds <= 0f)
			{
				fetch_seconds();
			}
		}
		yield return new WaitForSeconds(0.5f);
		on_timer_complete();
	}

	private void on_timer_complete()
	{
		m_seconds = 0f;
		m_coroutine_started = false;
		NGUITools.SetActive(m_sale_image_group, false);
		NGUITools.SetActive(m_sale_text_group, false);
	}

	public void on_sale_change_listener(SaleManager.SaleType which_sale, bool is_sale_active)
	{
		if (m_what_to_time != which_sale)
		{
			return;
		}
		fetch_seconds();
		// A nonzero time starts the countdown only if none is running, while visibility follows
		// the event's flag either way.
		if (m_seconds != 0f && !m_coroutine_started)
		{
			m_coroutine_started = true;
			CoroutineManager.Instance.start_coroutine(this, "DisplayTimerCoroutine", timer_coroutine());
		}
		NGUITools.SetActive(m_sale_image_group, is_sale_active);
		NGUITools.SetActive(m_sale_text_group, is_sale_active);
	}

	public static string build_timer(float seconds)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(Mathf.Max(0f, seconds));
		// Days round up, so 7.2 days becomes 8 and shows "8 Days", while exactly 7 days falls
		// through to clock format.
		int days = Mathf.CeilToInt((float)timeSpan.TotalDays);
		if (days > 1000)
		{
			return string.Empty;
		}
		if (days > 365)
		{
			// Integer division: 400 days gives "1 years".
			return string.Format("{0} years", days / 365);
		}
		if (days > 7)
		{
			return string.Format("{0} Days", days);
		}
		return build_timer(timeSpan);
	}

	public static string build_timer(TimeSpan span)
	{
		// Above one hour, days fold into hours, so 1 day 2:03:04 gives "26:03:04"; otherwise
		// minutes and seconds, e.g. "5:07".
		return (!(span.TotalHours > 1.0)) ? string.Format("{0:D1}:{1:D2}", span.Minutes, span.Seconds) : string.Format("{0:D1}:{1:D2}:{2:D2}", span.Days * 24 + span.Hours, span.Minutes, span.Seconds);
	}
}
