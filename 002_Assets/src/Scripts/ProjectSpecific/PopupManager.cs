/*
 * Coordinates every popup in the game. It creates popups lazily by type and keeps a stack of the
 * ones on screen. Game events set static Pending flags, and show_pending_popups later turns those
 * flags into popups in a fixed priority order. Popups join the stack through the show event and
 * leave it through the dismiss event, which also fades the background and checks for pending
 * popups again, so closing one popup can lead straight to the next. Incentivized ads go through
 * web_redirect, which closes all popups, checks the network, fades the background and waits with a
 * timeout; the ad system's callbacks end that wait and either return the result to the requesting
 * UI or queue a resource-offer popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviourSingleton<PopupManager>
{
	/// <summary>
	/// Save key for whether the sale currency popup has been seen. It is set to true when that
	/// popup is dismissed, and reset to false when the sale ends or at login with no sale active,
	/// so that a later sale can queue the popup again.
	/// </summary>
	private const string POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY = "PopupManager::PopupSaleCurrencyPremiumViewed";

	[SerializeField] private Transform m_popups_root;
	[SerializeField] private UITweener m_tween_fade_background_show;
	[SerializeField] private UITweener m_tween_fade_background_dismiss;
	[SerializeField] private UISprite m_loading_spinner;
	/// <summary>
	/// Seconds that web_redirect_timeout_coroutine waits for an ad result; each fixed-update step
	/// subtracts Time.deltaTime from it.
	/// </summary>
	[SerializeField] private float m_web_redirect_timeout;

	/// <summary>
	/// One cached instance per exact popup type, filled on the first get&lt;T&gt; call and reused
	/// after that.
	/// </summary>
	private Dictionary<Type, PopupBase> m_popups = new Dictionary<Type, PopupBase>();
	/// <summary>
	/// Popups currently shown, in the order they were shown, with the top at the last index. Only
	/// the show and dismiss listeners change it, and duplicates are rejected.
	/// </summary>
	private List<PopupBase> m_popup_stack = new List<PopupBase>();

	/// <summary>
	/// UI element that started the current redirect. It receives the ad result once and is then
	/// cleared, so a later ad callback with no requester grants points through process_points
	/// instead.
	/// </summary>
	private UIBase m_web_redirect_requester;

	/// <summary>
	/// Prevents two show_pending_popups_coroutine runs from overlapping.
	/// </summary>
	private bool m_pending_popups_coroutine_active;
	/// <summary>
	/// True while the timeout coroutine is waiting. Ad callbacks and app resume clear it, which
	/// ends the wait early; if it is still true when time runs out, the redirect counts as failed.
	/// </summary>
	private bool m_waiting_for_web_redirect;

	public static event Action<WebRedirectDestination, WebRedirectSource> on_before_web_redirect_event;
	
	///////////////////////////////
	// MANAGEMENT / INTERROGATION //
	///////////////////////////////
	public T get<T>() where T : PopupBase
	{
		// Looks up the exact type T, so a subclass popup is cached under its own entry and not
		// under its base type.
		PopupBase popup = null;
		if (!m_popups.TryGetValue(typeof(T), out popup))
		{
			// A missing entry is created and stored in m_popups by instantiate_popup.
			popup = instantiate_popup<T>();
		}

		return popup as T;
	}

	public bool is_active<T>() where T : PopupBase
	{
		// Asks UIManager, limited to the popups root; passing PopupBase checks for any popup at
		// all.
		return MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_popups_root);
	}

	public bool is_any_active()
	{
		// internal popup stack
		foreach (PopupBase popup in m_popup_stack)
		{
			// The stack is checked first; the UIManager check below also covers popups that are
			// active under the root but not on the stack.
			if (popup.IsShowing == true)
			{
				return true;
			}
		}

		return is_active<PopupBase>();
	}

	public PopupBase get_top_popup()
	{
		// Returns null when nothing is stacked.
		return m_popup_stack.Count > 0 ? m_popup_stack[m_popup_stack.Count - 1] : null;
	}

	public bool toggle_input_top_popup(MonoBehaviour requester, bool enable)
	{
		// Returns false on an empty stack, so the caller knows no popup received the input change.
		if (m_popup_stack.Count > 0)
		{
			PopupBase top_popup = m_popup_stack[m_popup_stack.Count - 1];
			if (enable == true)
			{
				top_popup.enable_input(requester);
			}
			else
			{
				top_popup.disable_input(requester);
			}

			return true;
		}

		return false;
	}

	///////////
	// LOGIC //
	///////////
	public void web_redirect(UIBase requester, WebRedirectDestination destination, WebRedirectSource source, Dictionary<string, string> parameters = null)
	{
		// The requester is stored before the switch; the default case clears it so an unsupported
		// destination leaves nothing stale behind.
		m_web_redirect_requester = requester;
		// The timeout coroutine reads this destination later to decide whether to show the
		// video-not-ready popup.
		GameHelperPC2.LastWebRedirectDestination = destination;
		GameHelperPC2.LastWebRedirectSource = source;
		switch (destination)
		{
			case WebRedirectDestination.Tapjoy:
			{
				// When the ad system is busy, no redirect coroutine starts.
				if (AdSystem.IsBusy == false)
				{
					StartCoroutine(prep_for_web_redirect(show_tapjoy));
				}
				break;
			}
			case WebRedirectDestination.VideoProvider:
			{
				if (AdSystem.IsBusy == false)
				{
					StartCoroutine(prep_for_web_redirect(show_video_provider));
				}
				break;
			}
			default:
			{
				m_web_redirect_requester = null;
				break;
			}
		}
	}

	/// <summary>
	/// Returns at once if a popup or tutorial is active. Pending flags stay set, and the dismiss,
	/// screen and toast listeners call this again later.
	/// </summary>
	public void show_pending_popups()
	{
		// don't show if overlay present
		if (is_any_active() == true || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() == true)
		{
			return;
		}

		StartCoroutine(show_pending_popups_coroutine());
	}

	public void navigate_backwards()
	{
		if (m_popup_stack.Count > 0)
		{
			// Back navigation goes only to the top popup, which handles or passes on the request
			// itself.
			m_popup_stack[m_popup_stack.Count - 1].navigate_backwards();
		}
	}

	public void dismiss_all(Action on_complete = null)
	{
		StartCoroutine(dismiss_all_coroutine(on_complete));
	}

	private IEnumerator dismiss_all_coroutine(Action on_complete = null)
	{
		// there are timing issues with showing popups on dismiss (AAA) - enforce a small delay between popup navigation
		yield return new WaitForFixedUpdate();
		// The stack only shrinks through the dismiss event, so this loop ends once each top popup
		// actually dismisses. A false return from navigate_backwards means the popup did not go
		// back, so the loop waits half a second before trying again.
		while (m_popup_stack.Count > 0)
		{
			if (m_popup_stack[m_popup_stack.Count - 1].navigate_backwards() == false)
			{
				yield return new WaitForSeconds(0.5f);
			}
			yield return new WaitForFixedUpdate();
		}

		if (on_complete != null)
		{
			// Runs only after the stack is empty; prep_for_web_redirect waits on this coroutine
			// for the same reason.
			on_complete();
		}
	}

	private IEnumerator show_pending_popups_coroutine()
	{
		// safety check, never stack the coroutine
		if (m_pending_popups_coroutine_active == true)
		{
			yield break;
		}
		m_pending_popups_coroutine_active = true;

		// idle
		while (GooglePlayGamesProxy.Instance.IsPendingInitialLoad == true || GooglePlayGamesProxy.Instance.IsLoadingFile == true)
		{
			yield return new WaitForSeconds(0.5f);
		}

		// show
		PopupMachineComplete.show_if_pending();
		PopupMysteryReward.show_if_pending();
		PopupLevelUp.show_if_pending();
		PopupMissions.show_if_pending();
		PopupLoginReward.show_if_pending();
		PopupStarterPack.show_if_pending();
		PopupSaleCurrencyPremium.show_if_pending();
		PopupPlayerResourceOffer.show_if_pending();
		PopupFacebookInvite.show_if_pending();
		PopupFacebookShare.show_if_pending();
		PopupRateUs.show_if_pending();
		PopupXPromo.show_if_pending();

		// safety check, clear flag
		m_pending_popups_coroutine_active = false;
	}

	private bool inform_web_redirect_requester(int points = 0)
	{
		// if requester is invalid, do nothing
		if (m_web_redirect_requester == null)
		{
			return false;
		}

		// let requester know
		bool result = m_web_redirect_requester.on_web_redirect_complete(points);
		// Cleared after one call, so each redirect reports only once. The requester's return value
		// tells the ad listeners whether to skip their default handling.
		m_web_redirect_requester = null;

		return result;
	}

	private IEnumerator prep_for_web_redirect(Action on_success)
	{
		// dismiss other popups
		yield return StartCoroutine(dismiss_all_coroutine());

		// network check
		if (NetworkStateManager.isConnected == false)
		{
			// With no connection the method stops here: there is no fade, no timeout and
			// on_success never runs.
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
			yield break;
		}

		// faded background
		toggle_faded_background(true);
		// Started and not awaited, so the ad is shown while the timeout runs alongside it.
		StartCoroutine(web_redirect_timeout_coroutine());

		// invoke before redirect event
		if (on_before_web_redirect_event != null)
		{
			on_before_web_redirect_event(GameHelperPC2.LastWebRedirectDestination, GameHelperPC2.LastWebRedirectSource);
		}

		// success
		on_success();
	}

	private IEnumerator web_redirect_timeout_coroutine()
	{
		// disable world
		Main.pause_world(this);
		// pause_world and unpause_world both receive this object, pairing the pause with its
		// release below.
		NGUITools.SetActive(m_loading_spinner, true);

		// wait for redirect response (processed in SessionManager::ApplicationResumeDelayed)
		m_waiting_for_web_redirect = true;
		float timeout = m_web_redirect_timeout;
		// With m_web_redirect_timeout at 10, the loop gives up after about 10 seconds of
		// accumulated frame time, unless an ad callback or app resume clears the flag first.
		while (timeout > 0f && m_waiting_for_web_redirect == true)
		{
			yield return new WaitForFixedUpdate();
			timeout -= Time.deltaTime;
		}

		// reenable world
		NGUITools.SetActive(m_loading_spinner, false);
		Main.unpause_world(this);

		// show error if redirect failed (watching a video ad)
		if (m_waiting_for_web_redirect == true && GameHelperPC2.LastWebRedirectDestination == WebRedirectDestination.VideoProvider)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupVideoNotReady>().show();
		}

		// clear flag
		m_waiting_for_web_redirect = false;

		// let popup dismiss control the fade
		if (is_active<PopupBase>() == true)
		{
			yield break;
		}

		// show pending popups
		show_pending_popups();

		// fade in case no popups are pending
		yield return new WaitForFixedUpdate();
		if (is_active<PopupBase>() == true)
		{
			yield break;
		}
		toggle_faded_background(false);
	}

	private void show_tapjoy()
	{
		if (Application.isEditor == true)
		{
			// In the editor, a confirmation popup asks whether an offer was completed. Its buttons
			// reach the editor_on_popup_confirmation listeners, which call the same reward
			// handlers an ad would on a device.
			GameHelper.wait_to_call(this, () => { get<PopupConfirmation>().show("Offer Wall", "Did you complete\nan offer?"); }, 0.5f);
		}
		else
		{
			AdSystem.show_incentivized("OfferWall");
		}
	}

	private void show_video_provider()
	{
		if (Application.isEditor == true)
		{
			GameHelper.wait_to_call(this, () => { get<PopupConfirmation>().show("Video Ad", "Did you watch\nthe video ad?"); }, 0.5f);
		}
		else
		{
			AdSystem.show_incentivized("DefaultIncentivizedVideo");
		}
	}

	private void toggle_faded_background(bool visible)
	{
		// Both tweens are disabled first so that only the chosen one drives the background alpha.
		m_tween_fade_background_show.enabled = false;
		m_tween_fade_background_dismiss.enabled = false;
		if (visible == true)
		{
			m_tween_fade_background_show.PlayForward();
		}
		else
		{
			m_tween_fade_background_dismiss.PlayForward();
		}
	}

	//////////////////////////
	// EVENT HADNLING LOGIC //
	//////////////////////////
	private void on_popup_show_listener(PopupBase popup)
	{
		// show popups
		toggle_faded_background(true);

		// stacking system
		if (popup != null && m_popup_stack.Contains(popup) == false)
		{
			m_popup_stack.Add(popup);
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// stacking system
		if (popup != null && m_popup_stack.Contains(popup) == true)
		{
			m_popup_stack.Remove(popup);
		}

		// all popups
		if (m_popup_stack.Count == 0)
		{
			toggle_faded_background(false);
		}

		// set viewed
		if (popup is PopupSaleCurrencyPremium)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, true);
		}

		// show rate us if this was a level up popup
		if (popup is PopupLevelUp)
		{
			// A level-up dismissal queues Rate Us, which the show_pending_popups call below may
			// show right away.
			PopupRateUs.Pending = true;
		}

		// show new popups
		show_pending_popups();
	}

	private T instantiate_popup<T>() where T : PopupBase
	{
		PopupBase popup = UIPrefabReferences.instantiate<T>();
		GameHelper.add_child_to_parent(popup.transform, m_popups_root);
		// The popup is cached before the active check, so later get<T> calls return this same
		// instance.
		m_popups[typeof(T)] = popup;

		if (is_any_active() == true)
		{
			// A new popup is deactivated when another popup is already active.
			NGUITools.SetActive(popup, false);
		}

		return popup as T;
	}

	// gamestate
	private void on_load_game_state_started_event()
	{
		// Loading a game state closes all popups and clears every pending flag so nothing left
		// over from the previous state appears. Mystery reward and the two option-based popups are
		// cleared by assigning empty data objects.
		dismiss_all();

		// clear pending
		PopupMachineComplete.Pending = false;
		PopupMysteryReward.PendingLootEventData = new LootEventData();
		PopupLevelUp.Pending = false;
		PopupMissions.Pending = false;
		PopupLoginReward.Pending = false;
		PopupStarterPack.Pending = false;
		PopupSaleCurrencyPremium.Pending = false;
		PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options();
		PopupFacebookShare.PendingOptions = new PopupFacebookShare.Options();
	}

	//////////////////
	// EVENT LOGIC //
	/////////////////
	
	// player
	private void on_level_change_listener(int level)
	{
		PopupLevelUp.Pending = true;
	}

	// loot
	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		// Only mystery reward capsules queue that popup, and a newer capsule replaces earlier
		// pending data.
		if (loot_event_data.loot is LootCapsuleMysteryReward)
		{
			PopupMysteryReward.PendingLootEventData = loot_event_data;
		}
	}

	// mission
	private void on_mission_complete_listener(Mission mission, bool force_skipped)
	{
		PopupMissions.Pending = true;
	}

	// machine
	private void on_all_current_prize_lines_complete_listener()
	{
		PopupMachineComplete.Pending = true;
	}

	// xpromo
	private void on_cross_promo_toaster_click_listener()
	{
		// The A/B flag chooses between the cross-promo popup and a direct redirect with the
		// "toaster" source.
		if (ABVariables.CROSS_PROMO_POPUP_ENABLED.Value == true)
		{
			PopupXPromo.Pending = true;
		}
		else
		{
			CrossPromo.redirect_to_target_url("toaster");
		}
	}

	// toasts
	private void on_toast_dismiss_tweens_finished_listener(ToastBase toast)
	{
		show_pending_popups();
	}

	// resource
	private void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		// Queues the starter pack only when limited currency reaches exactly zero, and tries to
		// show it right away.
		if (resource_type == PlayerResourceType.CurrencyLimited && amount == 0)
		{
			PopupStarterPack.Pending = true;
			show_pending_popups();
		}
	}

	private void on_player_resource_overflow_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		// XP overflow is ignored; every other resource that overflows shows an error naming it.
		if (resource_type == PlayerResourceType.XP)
		{
			return;
		}
		get<PopupGenericMessage>().show("Error", string.Format("You've maxed your resource!\n\n{0}", StringDefinitions.build_description(resource_type, true)));
	}

	private void on_resource_remove_failed_listener(PlayerResourceType type, int delta)
	{
		// A failed PrizeWheelSpin removal shows nothing; every other resource opens its info
		// popup.
		if (type == PlayerResourceType.PrizeWheelSpin)
		{
			return;
		}

		get<PopupPlayerResourceInfo>().show(type, true);
	}

	// screen
	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		show_pending_popups();
	}

	// SALES
	private void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
	{
		// sale ended, clear viewed
		if (new_sale == null)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
			return;
		}

		// sale coin pack is not already viewed
		if (SaveSystem.get_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false) == false)
		{
			PopupSaleCurrencyPremium.Pending = true;
			// Shown at once only if no popup is up; otherwise the flag waits for a pending pass.
			if (is_active<PopupBase>() == false)
			{
				PopupSaleCurrencyPremium.show_if_pending();
			}
		}
	}

	// app resume
	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		// web redirect cancelled (manual app resume)
		m_waiting_for_web_redirect = false;

		// in case we don't end up showing any popups
		if (m_popup_stack.Count == 0)
		{
			toggle_faded_background(false);
		}
	}

	// misc
	private void on_login_listener()
	{
		if (IAPHelper.IsSaleActive == false)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
		}

		show_pending_popups();
	}

	// login rewards
	private void on_login_reward_listener(LoginRewardSlot slot)
	{
		// invoked in LoginRewardManager::load_game_state_completed_listener()
		PopupLoginReward.Pending = true;
		show_pending_popups();
	}

	// boost offers
	private void on_boost_offer_viewed_listener(BoostOffer offer)
	{
		// When accept is suppressed the offer is accepted directly and no popup opens.
		if (PopupBoostOffer.is_accept_suppressed() == true)
		{
			offer.accept();
		}
		else
		{
			get<PopupBoostOffer>().show(offer);
		}
	}

	// adsystem
	private void on_incentivized_reward_granted_listener(ref RewardGrantedInfo info)
	{
		// reward failed
		if (info.m_reward_amount <= 0)
		{
			RewardFailedInfo reward_failed_info = new RewardFailedInfo(info.m_provider_name, "Reward was 0", info.m_provider_name.Contains("Tapjoy"));
			on_incentivized_reward_failed_listener(ref reward_failed_info);
			return;
		}

		// web redirect
		m_waiting_for_web_redirect = false;
		// A true result from the requester means it has handled the reward, and no points are
		// granted here.
		if (inform_web_redirect_requester(info.m_reward_amount) == true)
		{
			return;
		}

		// award points
		if (info.m_provider_name.Contains("Tapjoy") == true)
		{
			process_points(PlayerResourceType.CurrencyLimited, info.m_reward_amount, PlayerResourceSource.AdOfferWall);
		}
		else
		{
			process_points(PlayerResourceType.CurrencyPremium, ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value, PlayerResourceSource.AdVideo);
		}
	}

	private void on_incentivized_dismissed_listener(string provider_name)
	{
		// clear flag for if the user quits the watches we end up in the fail case
		m_waiting_for_web_redirect = false;
	}

	private void on_incentivized_display_failed_listener(string provider_name)
	{
		// web redirect
		m_waiting_for_web_redirect = false;
		if (inform_web_redirect_requester(0) == true)
		{
			return;
		}

		// display error
		if (provider_name.Contains("Tapjoy") == false)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupVideoNotReady>().show();
		}
	}

	private void on_incentivized_reward_failed_listener(ref RewardFailedInfo info)
	{
		// web redirect
		m_waiting_for_web_redirect = false;
		if (inform_web_redirect_requester(0) == true)
		{
			return;
		}

		// show player resource offer
		PlayerResourceType type;
		if (info.m_provider_name.Contains("Tapjoy") == true)
		{
			type = PlayerResourceType.CurrencyLimited;
		}
		else
		{
			type = PlayerResourceType.CurrencyPremium;
		}
		
		// player closed the popup manually (no need for error feedback)
		if (PopupPlayerResourceOffer.is_cancelled_suppressed(type) == true)
		{
			return;
		}

		// fire popup
		process_points(type, 0, PlayerResourceSource.Invalid);
	}

	// Process rewards
	void process_points(PlayerResourceType resource_type, int points, PlayerResourceSource source)
	{
		// Points are added only when positive, but the offer options are always replaced. With
		// points 0 the queued popup has success false and amount 0, and it shows on the next
		// pending pass.
		if (points > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource_type, points, source);
		}
		
		// show result
		PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options()
		{
			success = points > 0,
			resource_type = resource_type,
			amount = points,
		};
	}

	// adsystem editor
	private void editor_on_popup_confirmation_confirm_listener(string title, string message)
	{
		// These strings must match the ones in show_tapjoy and show_video_provider exactly, or the
		// editor buttons do nothing.
		if (title == "Offer Wall" && message == "Did you complete\nan offer?")
		{
			RewardGrantedInfo info = new RewardGrantedInfo("Tapjoy", 1, "OfferWall", true);
			on_incentivized_reward_granted_listener(ref info);
		}
		else if (title == "Video Ad" && message == "Did you watch\nthe video ad?")
		{
			RewardGrantedInfo info = new RewardGrantedInfo("RandomVideoProvider", 1, "DefaultIncentivizedVideo", false);
			on_incentivized_reward_granted_listener(ref info);
		}
	}

	private void editor_on_popup_confirmation_decline_listener(string title, string message)
	{
		if (title == "Offer Wall" && message == "Did you complete\nan offer?")
		{
			RewardFailedInfo info = new RewardFailedInfo("Tapjoy", "debug user decline", true);
			on_incentivized_reward_failed_listener(ref info);
		}
		else if (title == "Video Ad" && message == "Did you watch\nthe video ad?")
		{
			RewardFailedInfo info = new RewardFailedInfo("RandomVideoProvider", "debug user decline", false);
			on_incentivized_reward_failed_listener(ref info);
		}
	}

	// starter pack
	private void on_starter_pack_initialized_listener()
	{
		PopupStarterPack.Pending = true;
	}

	///////////////////
	// MONOBEHAVIOUR //
	///////////////////
	private void Start()
	{
		// adsystem
		BoostOffer.on_boost_offer_viewed_event += on_boost_offer_viewed_listener;
		// Start subscribes every listener; the ad, popup, resource, save and session events are
		// the only way this class learns of changes.
		AdSystem.OnIncentivizedFailedEvent += on_incentivized_display_failed_listener;
		AdSystem.OnIncentivizedDismissedEvent += on_incentivized_dismissed_listener;
		AdSystem.OnRewardFailedToGrantEvent += on_incentivized_reward_failed_listener;
		AdSystem.OnRewardGrantedEvent += on_incentivized_reward_granted_listener;

		// popup
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		PopupConfirmation.editor_on_popup_confirmation_confirm_event += editor_on_popup_confirmation_confirm_listener;
		PopupConfirmation.editor_on_popup_confirmation_decline_event += editor_on_popup_confirmation_decline_listener;

		// player
		Player.on_level_increased_event += on_level_change_listener;

		// resource
		PlayerResource.on_resource_changed_event += on_player_resource_changed_listener;
		PlayerResource.on_resource_overflow_event += on_player_resource_overflow_listener;
		PlayerResourceManager.on_resource_remove_failed_event += on_resource_remove_failed_listener;

		// machine
		PrizeLineManager.on_all_current_prize_lines_complete_event += on_all_current_prize_lines_complete_listener;

		// xpromo
		ToastCrossPromo.on_cross_promo_requested_event += on_cross_promo_toaster_click_listener;

		// loot
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;

		// mission
		Mission.on_mission_complete_event += on_mission_complete_listener;

		// screen
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;

		// toasts
		ToastBase.on_dismiss_tweens_finished_event += on_toast_dismiss_tweens_finished_listener;

		// sales
		IAPHelper.on_active_sale_changed_event += on_active_sale_changed_listener;

		// login rewards
		LoginRewardManager.on_login_reward_event += on_login_reward_listener;

		// login
		Main.on_login_event += on_login_listener;

		// resume
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;

		// starter pack
		StarterPack.on_starter_pack_initialized_event += on_starter_pack_initialized_listener;

		// save game 
		SaveSystem.on_load_game_state_started_event += on_load_game_state_started_event;
	}

	private void Awake()
	{
		// Awake sets the singleton before any Start runs, so other objects' Start methods can
		// already reach this instance.
		MonoBehaviourSingleton<PopupManager>.Instance = this;
	}
}
