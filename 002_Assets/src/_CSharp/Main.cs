using CoreTech;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// - The top level MonoBehaviour for Prize Claw 2. Primarily used to both initialize all globally required/existing
///   MonoBehaviours. Specific behaviors that are global but not required in the world are found in StartPC2 as examples.
/// - This also handles globally required listeners/events, i.e. UIPrefabReferences.
/// </summary>
public class Main : MonoBehaviourSingleton<Main>
{
    #region Constants
    private const string APP_VERSION_SAVE_KEY = "Main::Version";
    private const string LAST_CHECK_IN_DATE_SAVE_KEY = "Main::LastCheckInDate";
    private const string SESSION_SAVE_KEY = "Main::Session";
    private const string PLAY_TIME_SECONDS_SAVE_KEY = "Main::PlayTimeSeconds";
    private const string NOTIFICATIONS_SAVE_KEY = "Main::Notifications";
    private const string DOUBLE_CLICK_GRAB_SAVE_KEY = "Main::DoubleTapGrab";

    private const float SAVE_INTERVAL = 120f;
    private const float SAVE_INTERVAL_ACCELERATED = 30f;
    private const float SAVE_POLL_RATE = 2f;
    private const float LOAD_MACHINE_DELAY = 0.2f;
    #endregion

    #region Members
    private float m_time_until_save = SAVE_INTERVAL;

    private bool m_network_required_plugins_setup = false;
    private bool m_world_managers_setup = false;

    private static List<MonoBehaviour> s_pause_requests = new List<MonoBehaviour>();

    private static float s_time_playtime_queried = 0f;
    private static float s_play_time_seconds = 0f;

    private static bool s_double_click_grab = false;
    private static bool s_notifications_on = false;
    #endregion

    #region Properties
    public static Camera Camera { get; private set; }
    public static bool AreGlobalManagersLoaded { get; private set; }
    public static bool IsWorldSetup { get; private set; }
    public static bool IsSavingEnabled { get; set; }
    public static bool IsQuitting { get; set; }

    public static float SaveSystemDataAppVersion
    {
        get
        {
            return SaveSystem.get_float(APP_VERSION_SAVE_KEY, 0f);
        }
        private set
        {
            SaveSystem.set_float(APP_VERSION_SAVE_KEY, value);
        }
    }

    /// <summary>
    /// Amount of times the user has launched the game.
    /// </summary>
    public static int Session
    {
        get
        {
            return SaveSystem.get_int(SESSION_SAVE_KEY, 0);
        }
        private set
        {
            SaveSystem.set_int(SESSION_SAVE_KEY, value);
        }
    }

    public static bool IsFirstSession
    {
        get
        {
            return Session == 1;
        }
    }

    public static float PlayTimeSeconds
    {
        get
        {
            s_play_time_seconds += (Time.time - s_time_playtime_queried);
            s_time_playtime_queried = Time.time;

            return s_play_time_seconds;
        }
        private set
        {
            s_play_time_seconds = value;
            s_time_playtime_queried = Time.time;
        }
    }

    public static bool NotificationsOn
    {
        get { return s_notifications_on; }

        set
        {
            s_notifications_on = value;

            try
            {
                NotificationsManager.Instance.NotificationsEnabled = s_notifications_on;
            }
            catch (Exception)
            {
            }

            Instance.accelerate_save();
        }
    }

    public static bool DoubleClickGrab
    {
        get { return s_double_click_grab; }
        set
        {
            s_double_click_grab = value;
            Instance.accelerate_save();
        }
    }

    public static bool IsWorldPaused
    {
        get
        {
            validate_disable_input_requests();
            return s_pause_requests.Count > 0;
        }
    }
    #endregion

    #region Events
    public static event Action on_login_event;
    public static event Action on_date_changed_event;
    public static event Action on_world_pause_event;
    public static event Action on_world_unpause_event;
    public static event Action<Machine> on_machine_setup_start_event;
    public static event Action<Machine> on_machine_setup_complete_event;
    public static event Action on_global_managers_loaded_event;
    #endregion

    #region Public Static
    public static void pause_world(MonoBehaviour requester)
    {
        if (requester == null || s_pause_requests.Contains(requester))
        {
            return;
        }

        s_pause_requests.Add(requester);

        if (s_pause_requests.Count == 1 && on_world_pause_event != null)
        {
            on_world_pause_event();
        }
    }

    public static void unpause_world(MonoBehaviour requester)
    {
        if (requester == null || !s_pause_requests.Contains(requester))
        {
            return;
        }

        s_pause_requests.Remove(requester);

        if (s_pause_requests.Count == 0 && on_world_unpause_event != null)
        {
            on_world_unpause_event();
        }
    }

    /// <summary>
    /// - This method checks to ensure the pause world request persists for existing MonoBehaviours.
    /// - If the requesting object is destroyed a null reference will linger. This checks that
    ///   the requesting object exists and is still active in hierarchy.
    /// </summary>
    public static void validate_disable_input_requests()
    {
        if (s_pause_requests.Count == 0)
        {
            return;
        }

        s_pause_requests.RemoveAll(x => x == null);
        s_pause_requests.RemoveAll(x => !x.gameObject.activeInHierarchy);
        if (s_pause_requests.Count == 0 && on_world_unpause_event != null)
        {
            on_world_unpause_event();
        }
    }
    #endregion

    #region Public

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_save()
    {
        save();
    }

    /// <summary>
    /// Used to set up the current machine. Pass force to skip repeat machine and 
    /// interval checks, this is used when adding a product from within the machine
    /// </summary>
    public void setup_machine(Machine machine, bool force = false)
    {
        StartCoroutine(setup_machine_coroutine(machine, force));
    }
    #endregion

    #region Private Yield
    private IEnumerator setup_machine_coroutine(Machine machine, bool force)
    {
        if (machine == null)
        {
            yield break;
        }
        else if (!machine.Unlocked)
        {
            yield break;
        }
        else if (!force && machine == MachineManager.CurrentMachine)
        {
            yield break;
        }

        Automation.log("--- Machine Setup Start ---");

        IsWorldSetup = false;

        Camera.enabled = false;

        if (on_machine_setup_start_event != null)
        {
            on_machine_setup_start_event(machine);
        }

        // Delay setup of world object as to not destroy world objects immediately.
        yield return new WaitForSeconds(LOAD_MACHINE_DELAY);

        setup_world_managers();

        MachineManager.Instance.set_current_machine(machine.MachineType);

        if (force)
        {
            // This is used to reset world objects when the user changes machines.
            // We don't want to load/world in setup_world_managers simply because
            // the load isn't so cheap. By doing this after machine type is set 
            // we can get away with only loading when the user actually interacts 
            // with the menu to change machines.
            WorldObjectFactory.Instance.load_world_objects(machine.MachineType);
        }

        Camera.enabled = true;

        IsWorldSetup = true;

        if (on_machine_setup_complete_event != null)
        {
            on_machine_setup_complete_event(machine);
        }

        GameHelper.wait_to_call(this, delegate ()
        {
            Automation.log("--- Machine Setup End ---");
        });
    }
    #endregion

    #region Private
    private void setup_world_managers()
    {
        if (m_world_managers_setup)
        {
            return;
        }

        JoystickManager.Instance.on_world_setup();
        Rope.Instance.on_world_setup();
        ClawManager.Instance.on_world_setup();
        WorldObjectFactory.Instance.on_world_setup();

        m_world_managers_setup = true;
    }

    /// <summary>
    /// Setup managers/MonoBehaviours that rely on a Network connection. This ensures both no data collection/automatic SDK initialization
    /// occurs without Network permission from the user in reference to GDPR.
    /// </summary>
    private void setup_network_required_plugins()
    {
        if (m_network_required_plugins_setup || !NetworkStateManager.isConnected)
        {
            return;
        }

        m_network_required_plugins_setup = true;

        switch (ABVariables.TAPJOY_REWARD_METHOD.Value)
        {
            case 1:
                TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.Action;
                break;
            case 2:
                TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.Reward;
                break;
            case 3:
                TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.Spreadsheet;
                break;
            default:
                TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.Action;
                break;
        }

        if (!Application.isEditor)
        {
            try
            {
                string partner_name = string.Empty;

                if (Platforms.IsiOS)
                {
                    partner_name = "iOS";
                }
                else if (Platforms.platform == Platform.Android)
                {
                    if (Platforms.IsAmazon)
                    {
                        partner_name = "Amazon";
                    }
                    else
                    {
                        partner_name = "GooglePlay";
                    }
                }

                AdSystem.request_profile(partner_name);
            }
            catch (Exception)
            {
            }
        }

        if (Platforms.IsAmazon && FindObjectOfType<AmazonIAPManager>() == null)
        {
            GameObject amazon_iap_manager_go = new GameObject();
            amazon_iap_manager_go.AddComponent<AmazonIAPManager>();
        }

        SocialManager.Instance.on_setup();
        GooglePlayGamesProxy.Instance.on_setup();
        AppsFlyer.initialize(DeviceUtilities.AdvertiserID ?? "no-id-available");
    }

    private void setup_listeners()
    {
        SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;

        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;

        GooglePlayGamesProxy.on_social_authenticated_event += on_gpgp_social_authenticated_listener;

        LootBase.on_loot_acquired_event += on_loot_acquired_listener;
        Mission.on_mission_complete_event += on_mission_complete_listener;
        Player.on_level_increased_event += on_level_increased_listener;
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;
        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
        Boost.on_boost_activated_event += on_boost_activated_listener;

        NetworkStateManager.OnConnectedEvent += on_connected_listener;
        NetworkTime.on_date_query_success_event += on_date_set_listener;

        PopupBase.on_popup_show_event += on_popup_show_listener;
        TutorialBase.on_tutorial_show_event += on_tutorial_show_listener;
    }

    /// <summary>
    /// Save all PC2 managers with save data.
    /// </summary>
    private void save()
    {
        if (!IsSavingEnabled || IsQuitting)
        {
            return;
        }

        SaveSystem.set_bool(DOUBLE_CLICK_GRAB_SAVE_KEY, DoubleClickGrab);
        SaveSystemDataAppVersion = AppInfo.Instance.Version;
        PlayerResourceManager.Instance.save();
        Player.Instance.save();
        LoginRewardManager.Instance.save();
        BoostManager.Instance.save();
        PowerManager.Instance.save();
        ClawInventory.Instance.save();
        ProductManager.Instance.save();
        MissionManager.Instance.save();
        SocialManager.Instance.save();
        AdManager.Instance.save();
        CapsuleManager.Instance.save();
        PrizeLineManager.Instance.save();
        PrizeManager.Instance.save();
        SoundManager.Instance.save();

        SaveSystem.set_bool(NOTIFICATIONS_SAVE_KEY, NotificationsOn);
        SaveSystem.set_float(PLAY_TIME_SECONDS_SAVE_KEY, PlayTimeSeconds);

        // Some save data requires a load maintenance cycle upon the next save,
        // i.e. world object spawn/respawn timing.
        if (IsWorldSetup)
        {
            WorldObjectFactory.Instance.save();
        }

        SaveSystem.save_game_state("PrizeClaw2Save");

        m_time_until_save = SAVE_INTERVAL;
    }

    /// <summary>
    /// Accelerates time until next save. Additional acceleration per same-frame calls is not stacked.
    /// </summary>
    private void accelerate_save()
    {
        m_time_until_save = Mathf.Min(m_time_until_save, SAVE_INTERVAL_ACCELERATED);
    }

    /// <summary>
    /// Keeps save cycle.
    /// </summary>
    private IEnumerator save_coroutine()
    {
        m_time_until_save = SAVE_INTERVAL;

        while (true)
        {
            yield return new WaitForSeconds(SAVE_POLL_RATE);

            m_time_until_save -= SAVE_POLL_RATE;

            if (m_time_until_save <= 0f)
            {
                save();
            }
        }
    }
    #endregion

    #region Listeners
    private void on_application_resume_listener(bool is_new_session_on_return)
    {
        if (is_new_session_on_return)
        {
            Session++;
            AppsFlyer.track_event("SessionStart", SessionManager.get_num_sessions_played());
        }
    }

    private void on_application_pause_listener(bool is_new_session_on_return)
    {
        NetworkStateManager.stop();
        save();
    }

    private void on_application_quit_listener()
    {
        StopAllCoroutines();
        NetworkStateManager.stop();
        save();
    }

    private void on_gpgp_social_authenticated_listener(bool success)
    {
        save();
    }

    private void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
    {
        if (delta == 0 ||
            source == PlayerResourceSource.Grab ||
            source == PlayerResourceSource.Mission ||
            source == PlayerResourceSource.Bin ||
            source == PlayerResourceSource.LevelUpReward)
        {
            return;
        }
        else if (delta < 0)
        {
            // Fast save on currency decrease.
            accelerate_save();
        }
        else
        {
            save();
        }
    }

    /// <summary>
    /// Fast saves on boost unlocked or activated.
    /// </summary>
    private void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added)
    {
        accelerate_save();
    }

    private void on_level_increased_listener(int level)
    {
        accelerate_save();
    }

    private void on_mission_complete_listener(Mission mission, bool force_skipped)
    {
        accelerate_save();
    }

    private void on_loot_acquired_listener(LootEventData loot_event_data)
    {
        accelerate_save();
    }

    private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
    {
        accelerate_save();
    }

    private void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupQuit)
        {
            save();
        }
    }

    private void on_tutorial_show_listener(TutorialBase popup)
    {
        save();
    }

    private void setup_global_managers()
    {
        Camera = Camera.main;

        Statistics.on_setup();
        GameMetrics.Instance.on_setup();
        AdManager.Instance.on_setup();
        BonusManager.Instance.on_setup();
        BoostManager.Instance.on_setup();
        PrizeLineManager.Instance.on_setup();
        PrizeManager.Instance.on_setup();
        PlayerResourceManager.Instance.on_setup();
        Player.Instance.on_setup();
        LoginRewardManager.Instance.on_setup();
        MissionManager.Instance.on_setup();
        SoundManager.Instance.on_setup();
        ProductManager.Instance.on_setup();
        CapsuleManager.Instance.on_setup();
        LevelRewardManager.Instance.on_setup();
        PowerManager.Instance.on_setup();
        UIPrefabReferences.Instance.on_setup();
        TimerManager.init();
    }

    /// <summary>
    /// Initalize all global PC2 managers that don't have a dependency on a machine being set.
    /// Loaded once after we are sure SaveSystem has loaded in, assuming data transfer may occur.
    /// See StartPC2 for machine level managers.
    /// </summary>
    private void load_global_managers()
    {
        DoubleClickGrab = SaveSystem.get_bool(DOUBLE_CLICK_GRAB_SAVE_KEY, false);
        NotificationsOn = SaveSystem.get_bool(NOTIFICATIONS_SAVE_KEY, true);
        PlayTimeSeconds = SaveSystem.get_float(PLAY_TIME_SECONDS_SAVE_KEY, 0f);

        SocialManager.Instance.load();
        PrizeLineManager.Instance.load();
        PrizeManager.Instance.load();
        PlayerResourceManager.Instance.load();
        Player.Instance.load();
        LoginRewardManager.Instance.load();
        ClawInventory.Instance.load();
        MissionManager.Instance.load();
        SoundManager.Instance.load();
        BoostManager.Instance.load();
        PowerManager.Instance.load();
        ProductManager.Instance.load();
        CapsuleManager.Instance.load();
        AdManager.Instance.load();

        AreGlobalManagersLoaded = true;

        if (on_global_managers_loaded_event != null)
        {
            on_global_managers_loaded_event();
        }
    }

    /// <summary>
    /// NetworkTime is usually our first connection, we use this to enable and add
    /// all additional network dependent behaviors.
    /// </summary>
    private void on_date_set_listener(DateTime date)
    {
        setup_network_required_plugins();

        if (GooglePlayGamesProxy.Instance.IsPendingInitialLoad)
        {
            return;
        }

        IAPHelper.process_sales();
        GameHelper.wait_to_call(this, check_for_new_date);

        if (on_login_event != null)
        {
            on_login_event();
        }
    }

    /// <summary>
    /// Stores the current check in date and raises the date changed event when it
    /// differs from the last stored check in date.
    /// </summary>
    private void check_for_new_date()
    {
        System.DateTime check_in_date = GameHelperPC2.convert_to_check_in_date(NetworkTime.ProjectedDate);

        if (check_in_date == SaveSystem.get_date(LAST_CHECK_IN_DATE_SAVE_KEY, new DateTime()))
        {
            return;
        }

        SaveSystem.set_date(LAST_CHECK_IN_DATE_SAVE_KEY, check_in_date);

        if (on_date_changed_event != null)
        {
            on_date_changed_event();
        }
    }

    private void on_connected_listener(bool connected)
    {
        if (connected)
        {
            setup_network_required_plugins();
        }
    }

    /// <summary>
    /// Respond to system load via calling global manager loads. It's assumed that
    /// SaveSystem will later overwrite all locally Saved data if a successful
    /// data transfer has occurred. SaveSystem auto saves to prevent data loss.
    /// </summary>
    private void on_load_game_state_finished_listener(bool success)
    {
        if (!success)
        {
            return;
        }

        if (SaveSystemDataAppVersion > AppInfo.Instance.Version)
        {
            // In this case the save file is newer than the app version, do not overwrite
            // these save files, just return.
            return;
        }

        load_global_managers();
        IsSavingEnabled = true;
    }
    #endregion

    #region Unity Methods
    private void Start()
    {
        Input.multiTouchEnabled = false;

        if (!Application.isEditor)
        {
            Application.targetFrameRate = 30;
        }

        Session++;

        setup_global_managers();

        // Connected already? (i.e. Web environments). Do connected behavior.
        // Request network required plugin initialization here.
        setup_network_required_plugins();
        // Loaded already? (i.e. Standalone environments). Do loaded behavior.
        // Load global managers here.
        load_global_managers();
        Achievements.on_setup();

        setup_listeners();
        NetworkTime.initialize();
        NetworkTime.update_network_date();
        StartCoroutine(save_coroutine());

        // Attribute another session start event - used for retention analytics.
        AppsFlyer.track_event("SessionStart", SessionManager.get_num_sessions_played());

        GameHelper.wait_to_call(this, delegate ()
        {
            Automation.log("--- Game Initialized ---");
        });
    }

    private void Awake()
    {
        MonoBehaviourSingleton<Main>.Instance = this;
    }
    #endregion
}
