using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Manager handling Adaptive Interstitials.
/// </summary>
/// <remarks>There is SO much happening in this thing. For ease of
/// reading, the functionality is organized into regions prefaced by <c>#region</c>
/// and ended by <c>#endregion</c>. Most regions are self-explanatory,
/// but you'll find the six configuration regions will help to navigate
/// the implementation and determine where the various conditional steps
/// are checked.</remarks>
public class AdManager : MonoBehaviourSingleton<AdManager>
{
    private const string LAST_INTERSTITIAL_DATE_SAVE_KEY = "AdManager::LastInterstitialDate";
    private const string DEFAULT_PLACEMENT_ID = "Default";
    private const string VIDEO_PLACEMENT_POSTFIX = "Video";
    private const string EXIT_PLACEMENT_ID = "OnQuit";

    private const float IDLE_INTERSTITIAL_UPDATE_INTERVAL = 1.0f;

    [SerializeField] private float m_idle_interstitial_threshold_seconds;
    [SerializeField] private float m_game_start_interstitial_delay_seconds;

    private DateTime m_last_interstitial_date = default(DateTime);

    private float m_idle_counter = 0;
    
    private bool m_show_interstitial_on_screen_shop_dismiss = true;

    private Action m_on_quit_cancelled;

    private string m_last_placement_name = "None";
    private string m_last_placement_result = "None";

    /// <summary>
    /// Returns the interstitial cool down in seconds.
    /// </summary>
    /// <value>The interstitial cool down in seconds.</value>
    public float InterstitialCooldownSeconds { get { return ABVariables.INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS.Value; } }

    /// <summary>
    /// Returns the seconds remaining since the last interstitial <see cref="InterstitialCooldownSeconds"/>
    /// in seconds.
    /// </summary>
    /// <value>The seconds since last interstitial as a <see cref="float"/>.</value>
    public float SecondsSinceLastInterstitial { get { return (float)(m_last_interstitial_date - DateTime.UtcNow).Duration().TotalSeconds; } }

    /// <summary>
    /// Returns the idle interstitial time remaining seconds.
    /// </summary>
    /// <value>The idle interstitial time remaining seconds.</value>
    /// <remarks>Clamps at zero to make idle interstitial
    /// attempts easier.</remarks>
    public float IdleInterstitialTimeRemainingSeconds {
        get {
            return Mathf.Max(m_idle_interstitial_threshold_seconds - m_idle_counter, 0);
        }
    }

    public bool IsInterstitialPossible {
        get {
            if (!ABVariables.INTERSTITIAL_AVAILABILITY.Value) {
                return false;
            }

            if (Player.Instance.Level < ABVariables.INTERSTITIALS_UNLOCK_LEVEL.Value) {
                return false;
            }

            if (ProductManager.Instance.HasPurchasedProductIAP) {
                return false;
            }

            return true;
        }
    }

    public string LastPlacementName { get { return m_last_placement_name; } }
    public string LastStatus { get { return m_last_placement_result; } }

    #region Debug Utilities
    /// <summary>
    /// This is a debug utility for manipulating the date of 
    /// the last interstitial ad. Can be a big help when
    /// diagnosing broken interstitial cool down functionality.
    /// </summary>
    [System.Diagnostics.Conditional ("DEBUG")]
    [System.Diagnostics.Conditional ("UNITY_EDITOR")]
    public void debug_skip_cooldown() {
        m_last_interstitial_date = DateTime.UtcNow.Subtract(new System.TimeSpan(0,0,(int)InterstitialCooldownSeconds));
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_force_show_interstitial() {
        AdSystem.show_interstitial(DEFAULT_PLACEMENT_ID);
    }
    #endregion
    #region Initialization

    /// <summary>
    /// Used to signal the manager that it is safe to setup any systems
    /// that ad management might affect. For instance, the Player Level
    /// system needs several objects to be initialized before it can
    /// safely update for the first time upon initialization. This method
    /// is called on that initialization notification.
    /// </summary>
    /// <remarks>The reason this isn't an <c>Initialize()</c> or similar method
    /// is because the initialization notification flow is already managed via
    /// the <see cref="MonoBehaviourSingletonListManager"/> so we're piggybacking off
    /// that. This is also the method ordering is managed via the script order.
    /// Check the editor <c>Edit->Project Settings->Script Execution Order</c>
    /// to see what we're dealing with here.
    /// </remarks>
    public void on_setup()
    {
        AdSystem.OnInterstitialDisplayedEvent += on_interstitial_displayed_listener;
        AdSystem.OnInterstitialFailedEvent += on_interstitial_failed_event_listener;
        AdSystem.OnInterstitialDismissedEvent += on_interstitial_dismissed_listener;
        AdSystem.OnInterstitialQuitCancelledEvent += on_interstitial_quit_cancelled_listener;

        Func<bool> active;
        if (m_interstitial_active_table.TryGetValue(InterstitialPlacement.OnQuit, out active) &&
            active()) {
            Func<bool> video_enabled;
            if (m_interstitial_video_enabled_table.TryGetValue(InterstitialPlacement.OnQuit, out video_enabled) &&
                video_enabled()) {
                AdSystem.quit_interstitial_placement = EXIT_PLACEMENT_ID + VIDEO_PLACEMENT_POSTFIX;
            } else {
                AdSystem.quit_interstitial_placement = EXIT_PLACEMENT_ID;
            }
        }

        if (ABVariables.INTERSTITIAL_CACHING_ENABLED.Value) {
            AdSystem.cache_interstitial(DEFAULT_PLACEMENT_ID);
        }

        if (ABVariables.INTERSTITIAL_VIDEO_CACHING_ENABLED.Value) {
            AdSystem.cache_interstitial(DEFAULT_PLACEMENT_ID + VIDEO_PLACEMENT_POSTFIX);
        }

        // These act as triggers as ad placement names
        // will be reused
        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
        PrizeLineManager.on_all_current_prize_lines_complete_event += on_all_current_prize_lines_complete_listener;
        ScreenBase.on_screen_show_event += on_screen_show_listener;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
        PopupPlayerResourceInfo.on_popup_player_resource_info_confirmation_declined_event += on_popup_player_resource_info_confirmation_declined_listener;
        InputHandler.on_input_event += on_input_listener;

        StartCoroutine(request_game_start_interstitial());
        StartCoroutine(idle_interstitial_coroutine());
    }
    #endregion
    #region Persistence
    /// <summary>
    /// Handler to load interstitial data from the save system.
    /// </summary>
    public void load() {
        m_last_interstitial_date = SaveSystem.get_date(LAST_INTERSTITIAL_DATE_SAVE_KEY, default(DateTime));
    }

    /// <summary>
    /// Handler to save interstitial data
    /// </summary>
    public void save() {
        SaveSystem.set_date(LAST_INTERSTITIAL_DATE_SAVE_KEY, m_last_interstitial_date);
    }
    #endregion
    #region Interstitial Display Behavior
    /// <summary>
    /// Shows the on quit interstitial if available followed by the app quitting
    /// flow, or just quits the game if there isn't an available interstitial.
    /// </summary>
    /// <remarks>Always quits immediately for VIP users to avoid breaking
    /// the user experience if an ad has not been cached.</remarks>
    public void show_interstitial_and_quit(Action on_quit_cancelled=null)
    {
        // Set the quit flag so various update method handlers
        // can stop their functionality before everything
        // goes to shit.
        Main.IsQuitting = true;
        m_on_quit_cancelled = on_quit_cancelled;

        // If the user's purchased anything, just quit
        // immediately as to reduce complexity and avoid
        // bad UX due to ad not being in a playable state
        // due to ad system initialization delay.
        if (ProductManager.Instance.HasPurchasedProductIAP)
        {
            Application.Quit();
        }
        else
        {
            Func<bool> active;
            if (m_interstitial_active_table.TryGetValue(InterstitialPlacement.OnQuit, out active) &&
                !active()) {
                Application.Quit();
            } else {
                m_last_placement_name  = InterstitialPlacement.OnQuit.ToString();
                m_last_placement_result = "Requested";
                AdSystem.quit_game();
            }
        }
    }

    /// <summary>
    /// Requests an interstitial ad for a given placement as long as it
    /// can and the game is in a state to allow it.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void request_interstitial(InterstitialPlacement placement)
    {
        Func<bool> placement_enabled;
        if (m_interstitial_active_table.TryGetValue(placement, out placement_enabled) &&
            !placement_enabled()) {
            return;
        }

        // Stop if an interstitial won't even be considered.
        if (!IsInterstitialPossible)
        {
            return;
        }

        // Check the cooldown.
        if (SecondsSinceLastInterstitial < InterstitialCooldownSeconds) {
            return;
        }

        // Reset idle counter when requesting an interstitial
        m_idle_counter = 0;
        m_last_placement_name = placement.ToString();
        m_last_placement_result = "Requested";

        string placement_id = placement.ToString();
        if (placement == InterstitialPlacement.Debug) {
            placement_id = DEFAULT_PLACEMENT_ID;
        }
            
        Func<bool> placement_video_active = null;
        if (m_interstitial_video_enabled_table.TryGetValue(placement, out placement_video_active) &&
            placement_video_active()) {
            placement_id += VIDEO_PLACEMENT_POSTFIX;
        }

        AdSystem.show_interstitial(placement_id);
    }
    #endregion
    #region Interstitial Placement - Delays and Timers
    private IEnumerator request_game_start_interstitial() {
        // There's a fixed delay after boot before firing an interstitial typically
        // to allow the game to finish asset loading and initialization.
        yield return new WaitForSeconds(m_game_start_interstitial_delay_seconds);

        // Don't show interstitial on game start if the player could purchase sale or starter pack.
        // We want the starter pack offer finish interstitial to be the last ad shown in any case.
        if (IAPHelper.IsSaleActive) {
            yield break;
        }

        if (StarterPack.Instance.is_active()) {
            yield break;
        }

        request_interstitial(InterstitialPlacement.GameStart);
    }

    private IEnumerator idle_interstitial_coroutine()
    {
        // Evaluates the idle counter continually for inactivity and only fires
        // an idle interstitial when it should.
        while (true) {
            yield return new WaitForSeconds(IDLE_INTERSTITIAL_UPDATE_INTERVAL);

            if (AdSystem.is_interstitial_active() || TapjoyAdapter.IsViewShowing)
                continue;

            m_idle_counter++;

            if (IdleInterstitialTimeRemainingSeconds <= 0) {
                request_interstitial(InterstitialPlacement.Idle);
            }
        }
    }   
    #endregion
    #region Interstitial Placement - General
    /// <summary>
    /// This function is trigger for when an interstitial has been displayed.
    /// All interstitials which are displayed instigate time from this
    /// function.
    /// </summary>
    private void on_interstitial_displayed_listener()
    {
        Main.pause_world(this);
        m_last_placement_result = "Displayed";
    }

    /// <summary>
    /// Whenever the interstitial fails this is called
    /// (EX: no network, platform not configured, etc)
    /// </summary>
    private void on_interstitial_failed_event_listener()
    {
        m_last_placement_result = "Failed";
    }


    /// <summary>
    /// This function is a signal handler for an interstitial dismiss 
    /// (AKA 'OnDisplayEnd').
    /// </summary>
    private void on_interstitial_dismissed_listener()
    {
        // Unpause world
        Main.unpause_world(this);
                
        // Mark the time the interstitial was shown so we can manage the
        // cool down time between each interstitial.
        m_last_interstitial_date = DateTime.UtcNow;
        m_last_placement_result = "Dismissed";

        if (ABVariables.INTERSTITIAL_CACHING_ENABLED.Value) {
            AdSystem.cache_interstitial(DEFAULT_PLACEMENT_ID);
        }

        if (ABVariables.INTERSTITIAL_VIDEO_CACHING_ENABLED.Value) {
            AdSystem.cache_interstitial(DEFAULT_PLACEMENT_ID + VIDEO_PLACEMENT_POSTFIX);
        }
    }

    /// <summary>
    /// This function is a signal handler for an on quit interstitial cancel.
    /// </summary>
    private void on_interstitial_quit_cancelled_listener()
    {
        // Resume the app from a quit
        Main.IsQuitting = false;
        
        if (m_on_quit_cancelled != null) {
            m_on_quit_cancelled();
            m_on_quit_cancelled = null;
        }

        if (ABVariables.INTERSTITIAL_CACHING_ENABLED.Value) {
            AdSystem.cache_interstitial(EXIT_PLACEMENT_ID);
        }

        if (ABVariables.INTERSTITIAL_VIDEO_CACHING_ENABLED.Value) {
            AdSystem.cache_interstitial(EXIT_PLACEMENT_ID + VIDEO_PLACEMENT_POSTFIX);
        }
    }
        
    #endregion
    #region Interstitial Placement - Machine Changed
    private void on_machine_changed_listener(MachineType previous, MachineType current)
    {
        request_interstitial(InterstitialPlacement.MachineChanged);
    }
    #endregion
    #region Interstitial Placement - Prize Line
    private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type) {
        // Don't request an interstitial for prize wheel rewards or when
        // every current prize line is already at level 6.
        if (acquisition_type == AcquisitionType.PrizeWheel ||
            PrizeLineManager.Instance.CurrentPrizeLines.FindAll(x => x.Level != 6).Count == 0)
            return;
        
        request_interstitial(InterstitialPlacement.PrizeLineComplete);
    }

    private void on_all_current_prize_lines_complete_listener()
    {
        request_interstitial(InterstitialPlacement.MachineComplete);
    }
    #endregion
    #region Interstitial Placement - Screens
    private void on_screen_show_listener(ScreenBase screen)
    {
        // Screen machines is the only one shown upon game load.
        if (screen is ScreenMachines) {
            request_interstitial(InterstitialPlacement.ScreenMachineEnter);
        } else if (screen is ScreenPrizeLines) {
            request_interstitial(InterstitialPlacement.ScreenPrizeLines);
        } else if (screen is ScreenClaws) {
            request_interstitial(InterstitialPlacement.ScreenClaws);
        } else if (screen is ScreenShop) {
            ProductBase.on_purchased_event += on_product_purchased_listener;
            m_show_interstitial_on_screen_shop_dismiss = true;
        }
    }

    private void on_screen_dismiss_listener(ScreenBase screen)
    {
        if (screen is ScreenMachines) {
            request_interstitial(InterstitialPlacement.ScreenMachineExit);
        } else if (m_show_interstitial_on_screen_shop_dismiss && screen is ScreenShop) {
            request_interstitial(InterstitialPlacement.ScreenShop);
        }
    }

    private void on_popup_player_resource_info_confirmation_declined_listener(PlayerResourceType resource_type, bool not_enough)
    {
        if (!not_enough) {
            return;
        }

        // For now just coin 
        if (resource_type != PlayerResourceType.CurrencyLimited) {
            return;
        }

        request_interstitial(InterstitialPlacement.NotEnoughCoins);
    }
        
    private void on_product_purchased_listener(ProductBase product)
    {
        // Suppress showing interstitial on shop menu dismiss if an IAP was made.
        if (product is ProductIAP) {
            ProductBase.on_purchased_event -= on_product_purchased_listener;;
            m_show_interstitial_on_screen_shop_dismiss = false;
        }
    }

    #endregion
    #region Interstitial Placement - Input
    private void on_input_listener(InputEventData data)
    {
        m_idle_counter = 0;
    }
    #endregion
    #region Unity Override Methods
    private void Awake()
    {
        // This sets the singletons instance so the initialization
        // and other methods aren't operating on the wrong instance.
        MonoBehaviourSingleton<AdManager>.Instance = this;
    }
    #endregion

    #region Configuration
    private Dictionary<InterstitialPlacement, Func<bool>> m_interstitial_active_table = new Dictionary<InterstitialPlacement, Func<bool>> {
        { InterstitialPlacement.Debug, () => { return true; } },
        { InterstitialPlacement.GameStart, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_GAME_START.Value; } },
        { InterstitialPlacement.Idle, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_IDLE.Value; } },
        { InterstitialPlacement.MachineChanged, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_MACHINE_CHANGED.Value; } },
        { InterstitialPlacement.PrizeLineComplete, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_PRIZE_LINE_COMPLETE.Value; } },
        { InterstitialPlacement.MachineComplete, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_MACHINE_COMPLETE.Value; } },
        { InterstitialPlacement.ScreenMachineEnter, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_MACHINE_ENTER.Value; } },
        { InterstitialPlacement.ScreenPrizeLines, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_PRIZE_LINES.Value; } },
        { InterstitialPlacement.ScreenClaws, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_CLAWS.Value; } },
        { InterstitialPlacement.ScreenMachineExit, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_MACHINE_EXIT.Value; } },
        { InterstitialPlacement.ScreenShop, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_SHOP.Value; } },
        { InterstitialPlacement.NotEnoughCoins, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_NOT_ENOUGH_COINS.Value; } },
        { InterstitialPlacement.OnQuit, () => { return ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_ON_QUIT.Value; } },
    };

    private Dictionary<InterstitialPlacement, Func<bool>> m_interstitial_video_enabled_table = new Dictionary<InterstitialPlacement, Func<bool>> {
        { InterstitialPlacement.Debug, () => { return false; } },
        { InterstitialPlacement.GameStart, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_GAME_START.Value; } },
        { InterstitialPlacement.Idle, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_IDLE.Value; } },
        { InterstitialPlacement.MachineChanged, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_MACHINE_CHANGED.Value; } },
        { InterstitialPlacement.PrizeLineComplete, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_PRIZE_LINE_COMPLETE.Value; } },
        { InterstitialPlacement.MachineComplete, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_MACHINE_COMPLETE.Value; } },
        { InterstitialPlacement.ScreenMachineEnter, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_MACHINE_ENTER.Value; } },
        { InterstitialPlacement.ScreenPrizeLines, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_PRIZE_LINES.Value; } },
        { InterstitialPlacement.ScreenClaws, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_CLAWS.Value; } },
        { InterstitialPlacement.ScreenMachineExit, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_MACHINE_EXIT.Value; } },
        { InterstitialPlacement.ScreenShop, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_SHOP.Value; } },
        { InterstitialPlacement.NotEnoughCoins, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_NOT_ENOUGH_COINS.Value; } },
        { InterstitialPlacement.OnQuit, () => { return ABVariables.INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_ON_QUIT.Value; } },        
    };

    #endregion
}
