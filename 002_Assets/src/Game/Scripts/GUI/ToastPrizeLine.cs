/*
 * Shows a toast for a prize-line prize when loot is acquired, then chains the animations through
 * callbacks. The bin prize flyoff runs first, then an XP flyoff from the active slot. After that
 * comes either the inherited wait or, when the shown line is the one just recorded as complete, a
 * completion choreography. During that choreography the HUDs and toaster lose input, the
 * background fades and the world is paused. Input returns when the choreography ends; the fade and
 * pause are released in dismiss. Widget listeners are attached on show and detached on dismiss.
 */
using UnityEngine;
using System;

public class ToastPrizeLine : ToastBase
{
	public static event System.Action on_flyoff_bin_prize_finished_event;
	public static event System.Action on_flyoff_xp_finished_event;
	public static event System.Action on_prize_line_choreography_finished_event;
	public static event System.Action<PrizeLine> on_prize_line_toaster_activated_event;

	[SerializeField] private WidgetPrizeLine m_widget_prize_line;

	private PrizeLine m_complete_prize_line;
	private PrizeLine m_prize_line;

	/// <summary>
	/// Stays true from the completion event until the widget reports its choreography finished.
	/// </summary>
	public bool IsCompleteChoreographyActive { get { return m_complete_prize_line != null; } }

	public void show(LootEventData loot_event_data, PrizeLine prize_line)
	{
		if (prize_line == null)
		{
			return;
		}
		// Stops coroutines still running on this component from a previous show before the new one
		// starts.
		StopAllCoroutines();
		// The wait is zero while a level-up popup is pending.
		m_remaining_wait = PopupLevelUp.Pending ? 0f : m_wait_duration;
		m_prize_line = prize_line;
		// Adding removes the listeners first, so showing again does not subscribe them twice.
		add_widget_listeners();
		// This matches only when on_prize_line_complete_listener stored this same line. prize_line
		// is non-null here, so a null stored value never matches.
		if (m_complete_prize_line == m_prize_line)
		{
			UIManager.HUDBottom.disable_input(this);
			UIManager.HUDTop.disable_input(this);
			UIManager.Toaster.disable_input(this);
			UIManager.Toaster.faded_background_on();
			// Passing this pairs the pause with the unpause_world(this) call in dismiss.
			Main.pause_world(this);
			m_widget_prize_line.populate<FlyoffBinPrizeComplete>(loot_event_data, true);
		}
		else
		{
			m_widget_prize_line.populate<FlyoffBinPrize>(loot_event_data);
		}
		play_tweens();
	}
	
	public override void dismiss()
	{
		base.dismiss();
		remove_widget_listeners();
		m_widget_prize_line.reset();
		UIManager.Toaster.faded_background_off();
		Main.unpause_world(this);
	}
	
	public override void on_click()
	{		
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeLines>().show(m_prize_line);
		if (on_prize_line_toaster_activated_event != null)
        {
            on_prize_line_toaster_activated_event(m_prize_line);
        }
	}
	
	private void on_flyoff_prize_finished_listener(WidgetPrizeLine widget)
	{
		// The widget events are static, so callbacks raised for other widgets are ignored here.
		if (widget != m_widget_prize_line)
		{
			return;
		}
		show_xp_flyoffs();
		if (on_flyoff_bin_prize_finished_event != null)
		{
			on_flyoff_bin_prize_finished_event();
		}
	}
	
	private void show_xp_flyoffs()
	{
		// The flyoff amount is the XP bin reward's pre-boost amount, and the flyoffs start from
		// the active slot icon's center.
		RewardResourceBin xp = m_widget_prize_line.ActiveSlot.Prize.BinRewards.Find(x => x.ResourceType == PlayerResourceType.XP);
		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffPrizeLineXP>(
			xp.PreBoostAmount,
			0f,
			m_widget_prize_line.ActiveSlot.Icon.Center
		);
		// The delay returned by the flyoff manager sets when the next step runs.
		GameHelper.wait_to_call(this, on_xp_flyoffs_complete, delay);
	}
	
	private void on_xp_flyoffs_complete()
	{
		// A late callback is ignored once this toast's GameObject is inactive.
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (on_flyoff_xp_finished_event != null)
		{
			on_flyoff_xp_finished_event();
		}
		if (m_prize_line ==  m_complete_prize_line)
		{
			m_widget_prize_line.play_complete_choreography();
		}
		else
		{
			StartCoroutine(waiting_coroutine());
			// Pending popups are shown only when m_pause_requests is zero.
			if (m_pause_requests == 0)
			{
				MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
			}
		}
	}
	
	private void on_prize_line_choreography_finished_listener(WidgetPrizeLine widget)
	{
		if (widget != m_widget_prize_line)
		{
			return;
		}
		// Clearing this ends IsCompleteChoreographyActive. The faded background and world pause
		// stay on until dismiss.
		m_complete_prize_line = null;
		UIManager.HUDBottom.enable_input(this);
		UIManager.HUDTop.enable_input(this);
		UIManager.Toaster.enable_input(this);
		if (on_prize_line_choreography_finished_event != null)
		{
			on_prize_line_choreography_finished_event();
		}
		StartCoroutine(waiting_coroutine());
	}

	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		LootPrize loot_prize = loot_event_data.loot as LootPrize;
		if (loot_prize == null)
		{
			return;
		}
		// Mission rewards and prize-wheel prizes never bring up this toast.
		if (loot_event_data.acquisition_type == AcquisitionType.MissionReward ||
			loot_event_data.acquisition_type == AcquisitionType.PrizeWheel)
		{
			return;
		}
		// The top HUD's XP widget is paused before the toast shows.
		UIManager.HUDTop.get_widget(PlayerResourceType.XP).pause();
		PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_current_prize_line(loot_prize.PrizeLineType);
		NGUITools.SetActive(gameObject, true);
		// The object is activated first, and show is called through wait_to_call.
		GameHelper.wait_to_call(this, () => show(loot_event_data, prize_line));
	}

	private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
	{
		// A completion that arrives while a screen is active is not recorded, so the toast plays
		// the normal flyoff path.
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
		{
			return;
		}
		m_complete_prize_line = prize_line;
	}

	private void add_widget_listeners()
	{
		remove_widget_listeners();
		WidgetPrizeLine.on_flyoff_prize_finished_event += on_flyoff_prize_finished_listener;
		WidgetPrizeLine.on_prize_line_choreography_finished_event += on_prize_line_choreography_finished_listener;
	}
	
	private void remove_widget_listeners()
	{
		WidgetPrizeLine.on_flyoff_prize_finished_event -= on_flyoff_prize_finished_listener;
		WidgetPrizeLine.on_prize_line_choreography_finished_event -= on_prize_line_choreography_finished_listener;
	}

	override protected void Awake()
	{
		base.Awake();
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
	}
}
