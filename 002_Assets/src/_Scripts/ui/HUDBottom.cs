/*
 * Drives the bottom HUD bar: it routes button presses to screens, popups and the grab action, and
 * keeps button states and alert highlights in step with game events. setup_listeners subscribes to
 * static events from the rope, claw, resources, loot, sales and screens, and each handler re-runs
 * one of the refresh methods. Those methods read global singletons and toggle displays or tweens.
 * Each show starts two coroutines: one counts down the claw and wheel alert timers, the other
 * plays boost flyoffs from the shop button for boosts that were bought while the bar was hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HUDBottom : UIBase
{
#region VARIABLES
	private const string BADGE_CLAW_SAVE_KEY = "UI::BadgeClaw";
#endregion //VARIABLES

	#region PROCESSED_VARIABLES
	/// <summary>
	/// Mirrors the button state that refresh_button_grab sets. on_double_click and
	/// on_enter_button_listener use the same value to decide whether a grab may start.
	/// </summary>
	public bool IsButtonGrabAvailable { get { return m_button_grab.IsAvailable; } }

	public Transform TransformPrizes { get { return m_button_prizes.transform; } }
	public Transform TransformWheel { get { return m_button_wheel.transform; } }
	public Transform TransformGrab { get { return m_button_grab.transform; } }
	public Transform TransformClaws { get { return m_button_claws.transform; } }
	public Transform TransformShop { get { return m_button_shop.transform; } }
    public Transform TransformCurrencyLimited { get { return m_button_currency_limited.transform; } }
    public Transform TransformCurrencyPremium { get { return m_button_currency_premium.transform; } }
    /// <summary>
    /// Created on first read and parented to this HUD's parent rather than to the HUD itself, then
    /// cached so later reads return the same instance.
    /// </summary>
    public WidgetSales WidgetSales {
		get {
			// Lazy instantiate
			if (m_widget_sales == null) {
				m_widget_sales = UIPrefabReferences.instantiate<WidgetSales>(true);
				GameHelper.add_child_to_parent(m_widget_sales.transform, transform.parent, true);
			}
			return m_widget_sales;
		}
	}
	#endregion //PROCESSED_VARIABLES
	#region INSPECTOR_VARIABLES
	[SerializeField] TweenColor m_tween_label_grab				= null;
	[SerializeField] Transform m_flyoff_origin_grab				= null;
	[SerializeField] Transform m_anchor_joystick				= null;
	[SerializeField] UIButton m_button_grab						= null;
	[SerializeField] UIButton m_button_prizes					= null;
	[SerializeField] UIButton m_button_wheel					= null;
	[SerializeField] UIButton m_button_claws					= null;
    [SerializeField] UIButton m_button_currency_limited         = null;
    [SerializeField] UIButton m_button_currency_premium         = null;
    [SerializeField] UIButton m_button_shop						= null;
	/// <summary>
	/// The claw and wheel alert arrays are indexed directly. Element 0's transform is reset and
	/// element 1 must carry a UISprite, so each array needs at least two entries.
	/// </summary>
	[SerializeField] UITweener[] m_tweens_alert_claw            = null;
    [SerializeField] UITweener[] m_tweens_shop_alert_currency_limited = null;
    [SerializeField] UITweener[] m_tweens_free_alert_currency_limited = null;
    [SerializeField] UITweener[] m_tweens_alert_wheel			= null;
	[SerializeField] GameObject m_display_badge_sale			= null;
	[SerializeField] GameObject m_display_claws_locked			= null;
    [SerializeField] GameObject m_display_shop_currency_low     = null;
    [SerializeField] GameObject m_display_free_currency_low     = null;
    /// <summary>
    /// Seconds an alert keeps animating. It is copied into both alert timers in Awake and again
    /// whenever a claw capsule or a wheel spin arrives.
    /// </summary>
    [SerializeField] float m_tween_timer_lifespan				= 0.0f;
	/// <summary>
	/// Both thresholds are counted in grabs (currency divided by grab cost), not in currency. With
	/// 3 and 10, a player falling to 3 grabs sees the shop alert once and must climb back to 10
	/// grabs before it can fire again.
	/// </summary>
	[SerializeField] int m_grabs_to_alert						= 0;
	[SerializeField] int m_grabs_to_clear_flag					= 0;
	#endregion // INSPECTOR_VARIABLES
	#region MEMBER_VARIABLES
	private ParticleSystem[] m_particle_systems_badge_sale = null;
	/// <summary>
	/// Filled in Awake. get_flyoff_destination falls back to element 0, so this array must not be
	/// empty.
	/// </summary>
	private WidgetBoost[] m_widgets_boost					= null;
	private WidgetSales m_widget_sales						= null;
	/// <summary>
	/// Remaining alert seconds, lowered by 0.5 per tick in tween_timer_coroutine. While a timer is
	/// zero its alert stays reset.
	/// </summary>
	private float m_tween_timer_claw						= 0.0f;
	private float m_tween_timer_wheel						= 0.0f;
	/// <summary>
	/// One-shot latches, so each low-currency alert plays once per dip below its threshold rather
	/// than on every resource change.
	/// </summary>
	private bool m_grabs_shop_alert_flag					= false;
    private bool m_grabs_free_alert_flag                    = false;
    /// <summary>
    /// Shop boosts activated while the bar was hidden, drained by shop_boost_flyoffs_coroutine on
    /// the next show.
    /// </summary>
    private List<Boost> m_shop_pending_boost_flyoffs        = new List<Boost>();
	#endregion // MEMBER_VARIABLES

	#region INTERFACE
	/// <summary>
	/// Static events, so listeners can react without holding a reference to this HUD. Each is
	/// raised behind a null check.
	/// </summary>
	public static event Action on_hud_bottom_show_event							= null;
	public static event Action on_hud_bottom_dismiss_event							= null;
	public static event Action on_button_claws_clicked_event						= null;
	public static event Action on_button_shop_clicked_event							= null;
    public static event Action on_button_free_currency_limited_clicked_event        = null;
    public static event Action on_button_free_currency_premium_clicked_event        = null;
    #endregion // INTERFACE

    #region BUTTON_LISTENERS
    public void on_prizes_click() {
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeLines>().show(MachineManager.CurrentMachineType);
	}

	public void on_prize_wheel_click() {
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>().show();
	}

	public void on_claws_click() {
		// A player who owns exactly one claw and has sold none gets an explanatory popup instead
		// of the claws screen. The click event is raised in both cases.
		if (MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count == 1 && Statistics.NumClawSold == 0) {
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Claws", "First collect a Claw capsule, then you can upgrade its unique special abilities!");
		} else {
			MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenClaws>().show();
		}

		if (on_button_claws_clicked_event != null) {
			on_button_claws_clicked_event();
		}
	}

	public void on_claws_locked_click() {
		// Uses the same unlock level from CapsuleManager that refresh_button_claw writes onto the
		// locked badge.
		int unlock_level = MonoBehaviourSingleton<CapsuleManager>.Instance.get_unlock_level(CapsuleType.Claw);
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Claws", string.Format("Unlocks at level {0}!\n\nCollect and upgrade Claws with awesome special powers!", unlock_level.ToString()));
	}

    public void on_free_currency_limited_click() {
        // The free-currency highlight is hidden, but m_grabs_free_alert_flag stays set. The
        // highlight cannot return until the grab count rises above the deactivate threshold and
        // then drops again.
        MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited);

        NGUITools.SetActive(m_display_free_currency_low, false);
        UIHelper.reset_tweens(m_tweens_free_alert_currency_limited);

        if(on_button_free_currency_limited_clicked_event != null) {
            on_button_free_currency_limited_clicked_event();
        }
    }

    public void on_free_currency_premium_click() {
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupWatchVideos>().show();

        if (on_button_free_currency_premium_clicked_event != null) {
            on_button_free_currency_premium_clicked_event();
        }
    }

    public void on_shop_click() {
        // Opens the currency tab only when the low-currency badge is showing and the starter pack
        // is inactive; otherwise it opens all tabs. The badge is read before it is hidden, so this
        // order matters.
        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show((m_display_shop_currency_low.gameObject.activeSelf && !StarterPack.Instance.is_active()) ? ShopDisplay.Currency : ShopDisplay.All);

        NGUITools.SetActive(m_display_shop_currency_low, false);
        UIHelper.reset_tweens(m_tweens_shop_alert_currency_limited);

        if(on_button_shop_clicked_event != null) {
			on_button_shop_clicked_event();
		}
	}

	public void on_grab_click() {
        // The cost is deducted first. If remove_amount fails, nothing else happens: no sound, no
        // flyoff, no rope. On success, a text flyoff built from the cost rises from the grab
        // origin and the rope is lowered.
        PlayerResourceChangeData cost = MachineManager.CurrentMachine.GrabAttemptCost;
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(cost, PlayerResourceSource.Grab)) {
			return;
		}

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.GrabButtonActivated);
		Choreography.Options options = new Choreography.Options() {
			choreography_origin = m_flyoff_origin_grab,
			text = StringDefinitions.build_string(cost)
		};
		MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffTextUp>(options);
		MonoBehaviourSingleton<Rope>.Instance.lower();

		refresh_button_grab();
	}

	public void on_double_click() {
		// Same gate as the enter key, plus the double-click setting.
		if (Main.DoubleClickGrab && m_button_grab.IsAvailable) {
			on_grab_click();
		}
	}

	public void refresh_button_claw() {
        // Writes the unlock level into the first UILabel found (inactive ones included), so at
        // least one label child is required. The badge shows only while the player owns exactly
        // one claw and is below that level; for example, unlock 5, level 3 and one claw shows it.
        int capsule_level = MonoBehaviourSingleton<CapsuleManager>.Instance.get_unlock_level(CapsuleType.Claw);
        UILabel[] labels = m_display_claws_locked.GetComponentsInChildren<UILabel>(true);
        labels[0].text = capsule_level.ToString("N0");
        NGUITools.SetActive(m_display_claws_locked, MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count == 1 && MonoBehaviourSingleton<Player>.Instance.Level < capsule_level);
	}
	#endregion // BUTTON_LISTENERS

	#region HELPERS
	public Transform get_flyoff_destination(BoostType boost_type) {
		// Matches on DefaultBoostType. A type with no matching widget flies to the first widget's
		// icon.
		WidgetBoost widget = Array.Find(m_widgets_boost, x => x.DefaultBoostType == boost_type);
		return widget == null ? m_widgets_boost[0].TransformIcon : widget.TransformIcon;
	}
	#endregion // HELPERS

	#region OVERRIDES
	/// <summary>
	/// Refreshes every alert and button before the boost widgets and joystick, then starts both
	/// coroutines.
	/// </summary>
	protected override void on_show_start() {
		base.on_show_start();

		refresh_alert_claw();
		refresh_alert_wheel();

		refresh_badge_sale();
		refresh_button_claw();
		refresh_button_grab();
		refresh_shop_alert_grab();
        refresh_free_alert_grab();

		// Refresh boost widgets.
		foreach(Boost boost in MonoBehaviourSingleton<BoostManager>.Instance.Boosts) {
			WidgetBoost widget = get_widget_boost(boost);
			if (widget != null) {
				widget.show(boost);
			}
		}

		// Attach joystick.
		if (m_anchor_joystick.transform.childCount == 0) {
			attach_joystick();
		}

		StartCoroutine(tween_timer_coroutine());
		// Plays any shop boost flyoffs queued while the bar was hidden.
		StartCoroutine(shop_boost_flyoffs_coroutine());
	}

    /// <summary>
    /// The show event fires only once the show has completed. The method is sealed, so subclasses
    /// cannot change when it fires.
    /// </summary>
    protected sealed override void on_show_complete() {
		if (on_hud_bottom_show_event != null) {
			on_hud_bottom_show_event();
		}
	}

	protected sealed override void on_dismiss_complete() {
		base.on_dismiss_complete();

		if (on_hud_bottom_dismiss_event != null) {
			on_hud_bottom_dismiss_event();
		}
	}

	/// <summary>
	/// refresh_button_grab does nothing while input is disabled, so the grab button is re-evaluated
	/// as soon as input returns.
	/// </summary>
	protected override void toggle_additional_input(bool available) {
		base.toggle_additional_input(available);

		if (available) {
			refresh_button_grab();
		}
	}

	/// <summary>
	/// The base countdown takes its remaining seconds from the premium-currency sale.
	/// </summary>
	protected override void fetch_seconds() {
		m_seconds = SaleCurrencyPremiumBase.TimeRemainingSeconds;
	}
	
	/// <summary>
	/// When the countdown ends, the badge is re-evaluated so it hides if no sale remains.
	/// </summary>
	protected override void on_timer_complete() {
		base.on_timer_complete();
		refresh_badge_sale();
	}

	/// <summary>
	/// Every rope, claw, screen and input-toggle change funnels into refresh_button_grab, so grab
	/// availability follows whichever changed last.
	/// </summary>
	protected override void setup_listeners() {
		base.setup_listeners();

		Boost.on_boost_activated_event += on_boost_activated_listener;
        ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
		ClawManager.on_claw_swap_begin_event += on_claw_swap_begin_listener;
		ClawManager.on_claw_swap_complete_event += on_claw_swap_complete_listener;
		JoystickManager.on_joystick_changed_event += on_joystick_changed_listener;
		Rope.on_rope_above_bin_event += on_rope_above_bin_listener;
		Rope.on_rope_state_change_event += on_rope_state_change_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		PlayerResource.on_resource_changed_event += this.on_resource_change_listener;
		InputHandler.on_enter_button_event += on_enter_button_listener;
		IAPHelper.on_active_sale_changed_event += this.on_active_sale_changed_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
        Main.on_machine_setup_complete_event += on_machine_setup_complete_listener;
	}
	#endregion // OVERRIDES

	#region UTILS
	private void refresh_button_grab() {
		// While skipped, the button keeps its last state.
		if (InputDisabled || !Main.IsWorldSetup) {
			return;
		}

		if (ClawManager.Current == null) {
			return;
		}

		// A grab is allowed only when the claw is idle, the rope is not above the bin, and the
		// rope is idle or moving. The label tween plays forward when the grab is unavailable and
		// backward when it is available.
		m_button_grab.IsAvailable = ClawManager.Current.State == ClawState.Idle &&
			!MonoBehaviourSingleton<Rope>.Instance.IsAboveBin &&
			(MonoBehaviourSingleton<Rope>.Instance.State == RopeState.Idle ||
			MonoBehaviourSingleton<Rope>.Instance.State == RopeState.Moving);

		m_tween_label_grab.Play(!m_button_grab.IsAvailable);
	}

	private void refresh_shop_alert_grab() {
		if (!Main.IsWorldSetup) {
			return;
		}

		// The cost is clamped to at least 1 so a free grab cannot divide by zero. Integer division
		// rounds down: 25 currency at cost 10 gives 2 grabs.
		int num_grabs = Mathf.Max(1, MachineManager.CurrentMachine.GrabAttemptCost.ChangeAmount);
        int num_grabs_left = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyLimited) / num_grabs;

        // Above the alert threshold the badge hides. The latch clears only at the clear threshold,
        // so between the two thresholds the alert neither shows nor re-arms.
        if (num_grabs_left > m_grabs_to_alert) {
            NGUITools.SetActive(m_display_shop_currency_low, false);
            UIHelper.reset_tweens(m_tweens_shop_alert_currency_limited);

			// Reset the flag when the player has at least x amount of grabs
			if (num_grabs_left >= m_grabs_to_clear_flag) {
				m_grabs_shop_alert_flag = false;
			}
		} else if (num_grabs_left <= m_grabs_to_alert && !m_grabs_shop_alert_flag) {
			// Alert the threshold has been reached.
			m_grabs_shop_alert_flag = true;
            NGUITools.SetActive(m_display_shop_currency_low, true);
            UIHelper.play_tweens(m_tweens_shop_alert_currency_limited);
		}
	}

	private void refresh_free_alert_grab() {
		if (!Main.IsWorldSetup) {
			return;
		}

        // When this A/B flag is off, the free-currency highlight is never touched.
        if (!ABVariables.TAPJOY_BUTTON_HIGHLIGHT_ENABLED.Value) {
            return;
        }

        int num_grabs = Mathf.Max(1, MachineManager.CurrentMachine.GrabAttemptCost.ChangeAmount);
        int num_grabs_left = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyLimited) / num_grabs;

        // Above the deactivate threshold the highlight hides and unlatches. At or below the
        // activate threshold it shows once. Between the two thresholds nothing changes.
        if (num_grabs_left > ABVariables.TAPJOY_BUTTON_HIGHLIGHT_DEACTIVATE_THRESHOLD.Value) {
            NGUITools.SetActive(m_display_free_currency_low, false);
            UIHelper.reset_tweens(m_tweens_free_alert_currency_limited);

            m_grabs_free_alert_flag = false;

        } else if (num_grabs_left <= ABVariables.TAPJOY_BUTTON_HIGHLIGHT_ACTIVATE_THRESHOLD.Value && !m_grabs_free_alert_flag) {
            // Alert the threshold has been reached.
            NGUITools.SetActive(m_display_free_currency_low, true);
            UIHelper.play_tweens(m_tweens_free_alert_currency_limited);

            m_grabs_free_alert_flag = true;
        }
    }

    private void refresh_alert_claw() {
		// The alert animates only while some claw is unviewed and its timer is running. Otherwise
		// the tweens stop, the first tween's transform is reset and the second sprite is made
		// invisible, so the alert does not freeze mid-animation.
		bool is_unviewed = MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Find(x => !x.Viewed) != null;
		
		if (is_unviewed && m_tween_timer_claw > 0.0f) {
			// Play alert tweens.
			GameHelper.set_enabled(m_tweens_alert_claw, true);
		} else {
			// Reset alert tweens.
			GameHelper.set_enabled(m_tweens_alert_claw, false);
			GameHelper.reset_locals(m_tweens_alert_claw[0].transform);
			m_tweens_alert_claw[1].GetComponent<UISprite>().alpha = 0.0f;
		}
	}

	private void refresh_alert_wheel() {
		// True when the player holds at least one spin.
		bool is_finished = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.PrizeWheelSpin) > 0;

		if (is_finished && m_tween_timer_wheel > 0.0f) {
			// Play alert tweens.
			GameHelper.set_enabled(m_tweens_alert_wheel, true);
		} else {
			// Reset alert tweens.
			GameHelper.set_enabled(m_tweens_alert_wheel, false);
			GameHelper.reset_locals(m_tweens_alert_wheel[0].transform);
			m_tweens_alert_wheel[1].GetComponent<UISprite>().alpha = 0.0f;
		}
	}

	private void refresh_badge_sale() {
		// Unity cannot start a coroutine on an inactive object, so an inactive bar is skipped
		// here.
		if (!gameObject.activeSelf) {
			return;
		}
		// Toggle sale badge only if a sale is active.
		NGUITools.SetActive(m_display_badge_sale, IAPHelper.IsSaleActive);
		NGUITools.SetActive(m_particle_systems_badge_sale, IAPHelper.IsSaleActive);
		
		// The sale countdown runs only while a sale is active.
		if (IAPHelper.IsSaleActive) {
			StartCoroutine(timer_coroutine());
		}
	}

	/// <summary>
	/// Searches in three passes of falling priority: first a widget already showing this boost
	/// type, then a widget whose default type matches, then any empty widget. Returns null when
	/// every widget is taken by another type. A second boost of a type already on screen therefore
	/// reuses that widget.
	/// </summary>
	private WidgetBoost get_widget_boost(Boost boost) {
		for (int i = 0; i < m_widgets_boost.Length; i++) {
			if (m_widgets_boost[i].Boost != null && m_widgets_boost[i].Boost.BoostType == boost.BoostType) {
				return m_widgets_boost[i];
			}
		}

		for (int i = 0; i < m_widgets_boost.Length; i++) {
			if (m_widgets_boost[i].DefaultBoostType == boost.BoostType) {
				return m_widgets_boost[i];
			}
		}


		for (int i = 0; i < m_widgets_boost.Length; i++) {
			if (m_widgets_boost[i].Boost == null) {
				return m_widgets_boost[i];
			}
		}

		return null;
	}

	private void attach_joystick() {
		// Clears the anchor first, then reparents the current joystick with zero local position
		// and unit scale.
		GameHelper.destroy_children(m_anchor_joystick);
		JoystickManager.Current.gameObject.transform.parent = m_anchor_joystick;
		JoystickManager.Current.gameObject.transform.localPosition = MathHelper.VECTOR3_ZERO;
		JoystickManager.Current.gameObject.transform.localScale = MathHelper.VECTOR3_ONE;		
	}
	#endregion // UTILS

	#region COROUTINES
	/// <summary>
	/// Every 0.5 s each running timer drops by 0.5, clamped at zero. The alert refreshes only on
	/// the step that reaches zero; a lifespan of 3 ends after six ticks.
	/// </summary>
	private IEnumerator tween_timer_coroutine() {
		while (true) {
			yield return new WaitForSeconds(0.5f);

			if (m_tween_timer_claw > 0.0f) {
				m_tween_timer_claw = Mathf.Max(0.0f, m_tween_timer_claw - 0.5f);
				if (m_tween_timer_claw == 0.0f) {
					refresh_alert_claw();
				}
			}
			if (m_tween_timer_wheel > 0.0f) {
				m_tween_timer_wheel = Mathf.Max(0.0f, m_tween_timer_wheel - 0.5f);
				if (m_tween_timer_wheel == 0.0f) {
					refresh_alert_wheel();
				}
			}
		}
	}

	private IEnumerator shop_boost_flyoffs_coroutine() {
		// Input on both HUDs stays off while queued flyoffs play, one per SpawnDelay. The queue is
		// cleared afterwards and input is restored. With an empty queue, input is turned off and
		// back on in the same frame.
		UIManager.HUDTop.disable_input(this);
		disable_input(this);

		foreach (Boost boost in m_shop_pending_boost_flyoffs) {
			BezierPath.Options bezier_options = new BezierPath.Options() {
				start = m_button_shop.transform,
				end = get_flyoff_destination(boost.BoostType)
			};
			Choreography.Options options = new Choreography.Options() {
				widget_id = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(boost.BoostType).WidgetID,
				bezier_options = bezier_options
			};
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffToastBoostOffer>(options);
			yield return new WaitForSeconds(MonoBehaviourSingleton<FlyoffManager>.Instance.SpawnDelay);
		}

		m_shop_pending_boost_flyoffs.Clear();
		UIManager.HUDTop.enable_input(this);
		enable_input(this);
	}
	#endregion // COROUTINES

	#region EVENT_HANDLERS
	/// <summary>
	/// While the bar is hidden, only shop boosts are queued and all others are dropped.
	/// </summary>
	private void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added) {
		// Queue pending shop boost.
		if (!IsShowing) {
			if (activation_type == BoostActivationType.Shop) {
				m_shop_pending_boost_flyoffs.Add(boost);
			}
			return;
		}

		// Show boost widget.
		WidgetBoost widget = get_widget_boost(boost);
		if (widget == null) {
			return;
		}
		widget.show(boost);

		// Shop boosts get no flyoff here; their flyoff comes from the shop-button queue instead.
		if (activation_type == BoostActivationType.Shop) {
			return;
		}

		// A claw-bonus boost flies from the claw's grip detector; any other boost flies from the
		// machine's flyoff origin. Both are converted to screen space.
		Vector3 start_position = (activation_type == BoostActivationType.ClawBonus ? 
			GameHelperPC2.screen_position(ClawManager.Current.GripDetector.transform, MathHelper.VECTOR3_ZERO) : 
			GameHelperPC2.screen_position(MachineManager.CurrentLogic.FlyoffOrigin, MathHelper.VECTOR3_ZERO));

		BezierPath.Options bezier_options = new BezierPath.Options() {
			start = start_position,
			end = widget.TransformIcon,
		};
		Choreography.Options options = new Choreography.Options() {
			widget_id = boost.WidgetID,
			bezier_options = bezier_options,
		};
		FlyoffBinBoost flyoff = (activation_type == BoostActivationType.ClawBonus ?
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffClawBoost>(options) :
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffBinBoost>(options));
		flyoff.BoostType = boost.BoostType;
	}

	private void on_resource_change_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source) {
		if (!IsShowing) {
			return;
		}

		// Only gaining spins restarts the wheel alert timer; spending spins just refreshes the
		// alert.
		if (resource_type == PlayerResourceType.PrizeWheelSpin) {
			if (delta > 0) {
				m_tween_timer_wheel = m_tween_timer_lifespan;
			}
			refresh_alert_wheel();
		} else if (resource_type == PlayerResourceType.CurrencyLimited) {
			refresh_shop_alert_grab();
            refresh_free_alert_grab();
		}
	}

	private void on_loot_acquired_listener(LootEventData loot_event_data) {
		if (!IsShowing) {
			return;
		}

		// A claw capsule restarts the claw timer even when it comes as a mission or wheel reward,
		// but those two sources skip the flyoff below.
		if (loot_event_data.loot is LootCapsuleClaw) {
			m_tween_timer_claw = m_tween_timer_lifespan;
		}

		if (loot_event_data.acquisition_type == AcquisitionType.MissionReward ||
			loot_event_data.acquisition_type == AcquisitionType.PrizeWheel) {
			return;
		}

		if (loot_event_data.loot is LootCapsuleClaw) {
			BezierPath.Options options = new BezierPath.Options() {
				start = loot_event_data.screen_position,
				end = m_button_claws.transform,
			};
			// The claw alert refreshes only when the flyoff lands on the claws button.
			options.on_finished_event += on_flyoff_claw_bezier_complete_listener;
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffBinClaw>(new Choreography.Options(){
				text = "New Claw!",
				bezier_options = options,
			});			
		}
	}

	private void on_enter_button_listener() {
		if (m_button_grab.IsAvailable) {
			on_grab_click();
		}
	}

	private void on_flyoff_claw_bezier_complete_listener() {
		refresh_alert_claw();
	}

	private void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale) {
		// Zeroing the seconds makes the base countdown fetch fresh time for the new sale.
		m_seconds = 0.0f; // Force refresh
		refresh_badge_sale();
	}

	private void on_screen_dismiss_listener(ScreenBase screen) {
		refresh_button_grab();
	}

	private void on_rope_above_bin_listener(bool is_over_bin) {
		refresh_button_grab();
	}
	
	private void on_rope_state_change_listener(RopeState rope_state) {
		refresh_button_grab();
	}

	private void on_claw_state_change_listener(ClawState claw_state) {
		refresh_button_grab();
	}

    private void on_machine_setup_complete_listener(Machine machine) {
        // A machine switch re-arms only the shop alert, so it can fire again at the new machine's
        // grab cost. The free-currency latch is left as it is.
        m_grabs_shop_alert_flag = false;
    }

	/// <summary>
	/// Input stays off from the start of a claw swap until it completes.
	/// </summary>
	private void on_claw_swap_begin_listener() {
		disable_input(this);
	}

	private void on_claw_swap_complete_listener() {
		enable_input(this);
	}
	
	private void on_joystick_changed_listener(Joystick joystick) {
		attach_joystick();
	}
	#endregion // EVENT_HANDLERS

	#region MONOBEHAVIOUR_METHODS
	/// <summary>
	/// Caches the sale particle systems and the sorted boost widgets, and starts both alert timers
	/// at full lifespan so the alerts animate on the first show.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		m_particle_systems_badge_sale = m_display_badge_sale.GetComponentsInChildren<ParticleSystem>();
		m_widgets_boost = SortingHelper.get_sorted_component_list<WidgetBoost>(gameObject);

		m_tween_timer_claw = m_tween_timer_wheel = m_tween_timer_lifespan;
	}
	#endregion // MONOBEHAVIOUR_METHODS
}
