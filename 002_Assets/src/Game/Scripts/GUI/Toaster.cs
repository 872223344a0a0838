/*
 * Holds the toast children under this UI element and routes game events to them. Awake finds the
 * toasts and the background tween, and setup_listeners connects boost offers, cross promos,
 * machine setup, screen show and dismiss, and log messages. The faded background is reference
 * counted, so it fades out only once every request is released. Objects in
 * m_minimize_on_screen_show shrink to zero scale when a screen shows and return when no screen is
 * active. In debug builds, log messages are queued and shown one at a time, and network changes
 * produce a message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class Toaster : UIBase
{
	/// <summary>
	/// This is the SaveSystem key behind IsDebugToastEnabled; each get and set reads or writes the
	/// saved value directly.
	/// </summary>
	private const string DEBUG_TOAST_SAVE_KEY = "Toaster::DebugToast";
	/// <summary>
	/// Serves as both the display time of each debug toast and the gap before the next one.
	/// </summary>
	private const float DEBUG_TOAST_POLL_RATE = 3.5f;

	[SerializeField] private GameObject[] m_minimize_on_screen_show;
	[SerializeField] private UISprite m_faded_background;
	
	private ToastBoostOffer m_toast_boost_offer;
	private ToastCrossPromo m_toast_cross_promo;
	private ToastMission[] m_toasts_mission;
	private ToastMessage m_toast_message;
	private ToastPrizeLine m_toast_prize_line;
	private TweenAlpha m_tween_alpha_background;
	private List<string> m_debug_messages = new List<string>();
	/// <summary>
	/// Counts outstanding faded_background_on calls; the off path never takes it below zero.
	/// </summary>
	private int m_faded_background_requests;

	public bool IsDebugToastEnabled
	{
		get
		{
			return SaveSystem.get_bool(DEBUG_TOAST_SAVE_KEY);
		}
		set
		{
			SaveSystem.set_bool(DEBUG_TOAST_SAVE_KEY, value);
		}
	}
	/// <summary>
	/// The mission toasts are indexed by casting Mission.Index to int.
	/// </summary>
	public Transform TransformMission00 { get { return m_toasts_mission[(int)Mission.Index.Mission00].transform; } }
	public ToastMessage ToastMessage { get { return m_toast_message; } }
	public ToastPrizeLine ToastPrizeLine { get { return m_toast_prize_line; } }
	/// <summary>
	/// True when at least one mission toast is animating its progress.
	/// </summary>
	public bool IsMissionProgressAnimating { get { return Array.FindAll(m_toasts_mission, x => x.IsProgressAnimating).Length > 0; } }

	public void faded_background_on()
	{
		m_faded_background_requests += 1;
		// Only the first request starts the fade-in. For example, two on calls give a count of 2
		// with one tween, and two off calls are then needed to fade out.
		if (m_faded_background_requests == 1)
		{
			NGUITools.SetActive(m_faded_background, true);
			m_tween_alpha_background.ResetToBeginning();
			m_tween_alpha_background.PlayForward();
		}
	}

	public void faded_background_off()
	{
		// Off calls with no outstanding request are ignored.
		if (m_faded_background_requests == 0)
		{
			return;
		}
		m_faded_background_requests -= 1;
		if (m_faded_background_requests == 0)
		{
			m_tween_alpha_background.PlayReverse();
			// The background is deactivated only after the reverse tween's duration, so the
			// fade-out is visible.
			GameHelper.wait_to_call(
				this,
				() => { NGUITools.SetActive(m_faded_background, false); },
				m_tween_alpha_background.duration
			);
		}
	}

	override protected void on_show_start()
	{
		base.on_show_start();
		if (Debug.isDebugBuild)
		{
			StartCoroutine(debug_toast_coroutine());
		}
	}
	
	override protected void setup_listeners()
	{
		base.setup_listeners();
		BoostManager.on_boost_offer_available_event			+= on_boost_offer_available_listener;
        BoostManager.on_cross_promo_requested_event          += on_cross_promo_available_listener;
		GooglePlayGamesProxy.on_log_event 			  		+= on_google_play_games_proxy_log_listener;
		Main.on_machine_setup_complete_event 				+= on_machine_setup_complete_listener;
		ScreenBase.on_screen_dismiss_event					+= on_screen_dismiss_listener;
		ScreenBase.on_screen_show_event 					+= on_screen_show_listener;
		if (Debug.isDebugBuild)
		{
			NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
		}
	}

    private IEnumerator debug_toast_coroutine()
	{
		while (true)
		{
			yield return new WaitForFixedUpdate();
			// Messages stay queued while the toaster is not showing.
			if (!IsShowing)
			{
				continue;
			}
			if (m_debug_messages.Count > 0)
			{
				m_toast_message.show(m_debug_messages[0], DEBUG_TOAST_POLL_RATE);
				m_debug_messages.RemoveAt(0);
				// Waiting the display time keeps the next message from replacing the current one
				// too early.
				yield return new WaitForSeconds(DEBUG_TOAST_POLL_RATE);
			}
		}
	}
    
    private void on_boost_offer_available_listener(BoostOffer offer)
    {
        m_toast_boost_offer.show(offer);
    }

    public void on_cross_promo_available_listener(bool is_ready)
    {
        if (is_ready)
        {
			m_toast_cross_promo.show();
        }
    }

	private void on_machine_setup_complete_listener(Machine machine)
    {		
        // The loop stops at whichever is shorter, the mission toasts or the manager's slots. Any
        // extra toasts keep their previous slot.
        for (int i = 0; i < m_toasts_mission.Length && i < MonoBehaviourSingleton<MissionManager>.Instance.Slots.Count; ++i)
        {
            m_toasts_mission[i].MissionSlot = MonoBehaviourSingleton<MissionManager>.Instance.Slots[i];
        }
        // Every single toast is dismissed whenever a machine finishes setup.
        m_toast_cross_promo.dismiss();
        m_toast_boost_offer.dismiss();
        m_toast_message.dismiss();
        m_toast_prize_line.dismiss();
    }
    
    private void on_network_connected_listener(bool is_connected)
	{
		m_toast_message.show(is_connected? "Connected to Internet" : "Lost Internet Connection", -1f);
	}

	private void on_google_play_games_proxy_log_listener(string message)
	{
		m_debug_messages.Add(message);
	}

	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		// The minimized objects are restored only after the last active screen is dismissed.
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
		{
			return;
		}
		Array.ForEach(m_minimize_on_screen_show, x => x.transform.localScale = MathHelper.VECTOR3_ONE);
	}

	private void on_screen_show_listener(ScreenBase screen)
	{
		Array.ForEach(m_minimize_on_screen_show, x => x.transform.localScale = MathHelper.VECTOR3_ZERO);
	}

	override protected void Awake()
	{
		base.Awake();
		m_toast_boost_offer		= this.GetComponentInChildren<ToastBoostOffer>();
		m_toast_cross_promo     = this.GetComponentInChildren<ToastCrossPromo>();
		m_toast_prize_line		= this.GetComponentInChildren<ToastPrizeLine>();
		m_toast_message			= this.GetComponentInChildren<ToastMessage>();
		// The mission toasts are stored in sorted order, which TransformMission00 and the
		// slot-assignment loop index into.
		m_toasts_mission 		= SortingHelper.get_sorted_component_list<ToastMission>(gameObject, false);
		m_tween_alpha_background = m_faded_background.GetComponent<TweenAlpha>();
	}
}
