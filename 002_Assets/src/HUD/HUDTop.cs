/*
 * Runs the top HUD bar. It sends its button clicks to the screen and popup managers, keeps a map
 * from resource type to child widget, and plays resource flyoffs when loot is acquired. A polling
 * coroutine starts on enable, and screen show and dismiss events reset it. It keeps the panel
 * depth, shadow visibility and back button in step with whether any screen is open. Awake must
 * build the widget map before get_widget or the pause helpers are used. Claw swap events disable
 * input when a swap begins and enable it again when the swap completes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class HUDTop : UIBase
{
	// Poll intervals in seconds.
	static float[] POLL_RATES = new float[] { 0.0f, 0.5f, 1.0f, 2f, 2f, 4f, 5f };

	[SerializeField] private UIButton m_button_back;

	[SerializeField] private UIPanel m_panel;
	[SerializeField] private int m_depth_for_screens;
	[SerializeField] private int m_depth_for_world;

	public Transform TransformBack
	{
		get{return m_button_back.transform;}
	}

	/// <summary>
	/// Filled once in Awake and keyed by each child widget's ResourceType; if two widgets share a
	/// type, the one found later replaces the earlier.
	/// </summary>
	Dictionary<PlayerResourceType, WidgetPlayerResource> m_resource_widgets;

	/// <summary>
	/// Invoked, when set, after the matching add-currency button has opened the shop on that
	/// currency.
	/// </summary>
	public static Action on_add_currency_limited_click_event = null;
	public static Action on_add_currency_premium_click_event = null;

	/// <summary>
	/// Child sprites named exactly Shadow; they are shown over the world and hidden while a screen
	/// is open.
	/// </summary>
	UISprite[] m_shadows;

	/// <summary>
	/// Index into POLL_RATES. It is set back to 0 on enable and on each screen show or dismiss, so
	/// the following waits start short again.
	/// </summary>
	int m_poll_index;

	public void				on_back_click()						{ MonoBehaviourSingleton<UIManager>.Instance.navigate_backwards(); }
	public void				on_settings_click()					{ MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().show(); }

	public void				on_add_currency_limited_click()		{ MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(PlayerResourceType.CurrencyLimited); if(on_add_currency_limited_click_event != null) { on_add_currency_limited_click_event(); } }
	public void				on_info_currency_limited_click()	{ MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPlayerResourceInfo>().show(PlayerResourceType.CurrencyLimited, false); }

	public void				on_info_currency_primary_click()	{ MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPlayerResourceInfo>().show(PlayerResourceType.CurrencyPrimary, false); }

	public void				on_add_currency_premium_click()		{ MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(PlayerResourceType.CurrencyPremium); if(on_add_currency_premium_click_event != null) { on_add_currency_premium_click_event(); } }
	public void				on_info_currency_premium_click()	{ MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPlayerResourceInfo>().show(PlayerResourceType.CurrencyPremium, false); }

	public void				on_info_xp_click()					{ MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPlayerResourceInfo>().show(PlayerResourceType.XP, false); }

	public void				pause_all_widgets()					{ foreach(KeyValuePair<PlayerResourceType, WidgetPlayerResource> kvp in m_resource_widgets) { kvp.Value.pause(-1f); } }
	public void				unpause_all_widgets()				{ foreach(KeyValuePair<PlayerResourceType, WidgetPlayerResource> kvp in m_resource_widgets) { kvp.Value.unpause(); } }

	/// <summary>
	/// Returns null for any type that had no child widget when Awake ran.
	/// </summary>
	public WidgetPlayerResource get_widget(PlayerResourceType type)
	{
		WidgetPlayerResource output = null;

		if(m_resource_widgets.TryGetValue(type, out output))
		{
			return output;
		}

		return null;
	}

	/// <summary>
	/// Base listeners are set up first; the handlers added here react to claw, loot and screen
	/// events raised by other classes.
	/// </summary>
	protected override void setup_listeners()
	{
		base.setup_listeners();

		ClawBonusPlayerResourceRandom.on_claw_resource_proc_event += on_claw_resource_proc_listener;
		ClawManager.on_claw_swap_begin_event += on_claw_swap_begin_listener;
		ClawManager.on_claw_swap_complete_event += on_claw_swap_complete_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}

	/// <summary>
	/// Only iOS changes the back button here. It is unavailable only while the machines screen is
	/// active and the world is not yet set up; other platforms keep the value from Awake.
	/// </summary>
	void refresh_buttons()
	{
		if(Platforms.IsiOS)
		{
			m_button_back.IsAvailable = !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>() || Main.IsWorldSetup;
		}
	}

	/// <summary>
	/// Shows flyoffs for the resources in acquired loot, skipping prizes, mission and prize wheel rewards,
	/// and loot acquired while a screen is open.
	/// XP flies last, after the other flyoffs; pending popups are shown once it is done.
	/// </summary>
	void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		// Loot that arrives while any screen is open gets no flyoffs, no XP flyoff and no
		// pending-popup call.
		if(loot_event_data.loot is LootPrize || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
		{
			return;
		}

		if(loot_event_data.acquisition_type == AcquisitionType.MissionReward || loot_event_data.acquisition_type == AcquisitionType.PrizeWheel)
		{
			return;
		}

		// The as cast turns non-resource rewards into null, and the next line removes them,
		// leaving only resource bins.
		List<RewardResourceBin> reward_bins = loot_event_data.rewards.Select(x => x as RewardResourceBin).ToList();

		reward_bins.RemoveAll(x => x == null);

		RewardResourceBin resource = null;
		RewardResourceBin xp_reward = null;

		float flyoff_resource_duration = 0.0f;
		// Extra delay for claw capsule loot, added to the XP start time below; it is zero for
		// other loot.
		float flyoff_capsule_duration = loot_event_data.loot is LootCapsuleClaw ? MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffBinClaw>(1) : 0;

		for(int i = 0; i < reward_bins.Count; i++)
		{
			// Each XP bin replaces xp_reward and each other bin replaces resource, so only the
			// last of each kind is kept. flyoff_resource_duration likewise holds the duration of
			// the last currency flyoff shown, not a sum.
			RewardResourceBin reward = reward_bins[i];

			if(reward.ResourceType == PlayerResourceType.XP)
			{
				xp_reward = reward;

				continue;
			}
			else
			{
				resource = reward;

				if(resource.ResourceType == PlayerResourceType.CurrencyLimited)
				{
					flyoff_resource_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBinCurrencyLimited>(reward.PreBoostAmount, 0, loot_event_data.screen_position);
				}
				else if(resource.ResourceType == PlayerResourceType.CurrencyPrimary)
				{
					flyoff_resource_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBinCurrencyPrimary>(reward.PreBoostAmount, 0, loot_event_data.screen_position);
				}
				else if(resource.ResourceType == PlayerResourceType.CurrencyPremium)
				{
					flyoff_resource_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBinCurrencyPremium>(reward.PreBoostAmount, 0, loot_event_data.screen_position);
				}
			}
		}

		// XP always flies last, after the resource and capsule flyoffs. Alone, it uses the
		// position from the launching event unless the loot came from a claw capsule.
		if(xp_reward != null)
		{
			float duration_xp_reward = 0.0f;
			// Example: a 1.5 s currency flyoff plus a 0.5 s capsule bin flyoff starts the XP
			// flyoff at 2.0 s.
			float time_to_show_xp = flyoff_resource_duration + flyoff_capsule_duration;

			// The flyoff type depends on the other rewards. XP alone uses a bin flyoff; with
			// another resource, it uses a combined currency-and-XP flyoff matching the last
			// resource's currency.
			if(resource == null)
			{
				if(loot_event_data.loot is LootCapsuleClaw)
				{
					duration_xp_reward = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBinXP>(xp_reward.PreBoostAmount, time_to_show_xp);
				}
				else
				{
					duration_xp_reward = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBinXP>(xp_reward.PreBoostAmount, time_to_show_xp, loot_event_data.screen_position);
				}
			}
			else
			{
				// A resource of any type other than these three currencies leaves
				// duration_xp_reward at 0.
				if(resource.ResourceType == PlayerResourceType.CurrencyLimited)
				{
					duration_xp_reward = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffCurrencyLimitedXP>(xp_reward.PreBoostAmount, time_to_show_xp);
				}
				else if(resource.ResourceType == PlayerResourceType.CurrencyPrimary)
				{
					duration_xp_reward = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffCurrencyPrimaryXP>(xp_reward.PreBoostAmount, time_to_show_xp);
				}
				else if(resource.ResourceType == PlayerResourceType.CurrencyPremium)
				{
					duration_xp_reward = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffCurrencyPremiumXP>(xp_reward.PreBoostAmount, time_to_show_xp);
				}
			}

			// Pending popups are shown after the duration returned by the XP flyoff call; without
			// an XP bin, nothing is scheduled here.
			GameHelper.wait_to_call(this, MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups, duration_xp_reward);
		}
	}

	/// <summary>
	/// Depth and shadows change only when the current depth differs from the target. A poll with no
	/// screen change only refreshes the back button.
	/// </summary>
	void verify_panel_depth()
	{
		if(MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
		{
			if(m_panel.depth != m_depth_for_screens)
			{
				m_panel.depth = m_depth_for_screens;
				NGUITools.SetActive(m_shadows, false);
			}
		}
		else if(m_panel.depth != m_depth_for_world)
		{
			m_panel.depth = m_depth_for_world;
			NGUITools.SetActive(m_shadows, true);
		}

		refresh_buttons();
	}

	/// <summary>
	/// Each pass waits the current rate, checks, then steps toward the slowest rate.
	/// </summary>
	IEnumerator verify_panel_depth_coroutine()
	{
		while(true)
		{
			yield return new WaitForSeconds(POLL_RATES[m_poll_index]);

			verify_panel_depth();

			if(m_poll_index < POLL_RATES.Length - 1) m_poll_index ++;
		}
	}

	/// <summary>
	/// Checks at once, then restarts the poll rates from the start so the next checks come soon
	/// after the screen change.
	/// </summary>
	void on_screen_dismiss_listener(ScreenBase screen)
	{
		verify_panel_depth();
		m_poll_index = 0;
	}

	void on_screen_show_listener(ScreenBase screen)
	{
		verify_panel_depth();
		m_poll_index = 0;
	}

	/// <summary>
	/// Only the type and amount are used, and the flyoff starts with no delay.
	/// </summary>
	void on_claw_resource_proc_listener(PlayerResourceType resource_type, int amount, int attribute_level)
	{
		MonoBehaviourSingleton<FlyoffManager>.Instance.show_claw_resource_flyoffs(resource_type, amount, 0f);
	}

	void on_claw_swap_begin_listener()
	{
		disable_input(this);
	}

	void on_claw_swap_complete_listener()
	{
		enable_input(this);
	}

	/// <summary>
	/// Each enable starts a new polling loop at the fastest rate.
	/// </summary>
	void OnEnable()
	{
		m_poll_index = 0;
		StartCoroutine(verify_panel_depth_coroutine());
	}

	protected override void Awake()
	{
		base.Awake();

		// On iOS this starts false, and refresh_buttons decides the value on each check.
		m_button_back.IsAvailable = !Platforms.IsiOS;

		// Name match is exact and case-sensitive, and only active child sprites are searched.
		m_shadows = Array.FindAll(GetComponentsInChildren<UISprite>(), x => x.name == "Shadow");
		
		m_resource_widgets = new Dictionary<PlayerResourceType, WidgetPlayerResource>();
		WidgetPlayerResource[] widgets = GetComponentsInChildren<WidgetPlayerResource>();

		for(int i = 0; i < widgets.Length; i ++)
		{
			m_resource_widgets[widgets[i].ResourceType] = widgets[i];
		}
	}
}
