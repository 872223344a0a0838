/*
 * Pairs UI classes with prefab resource IDs set in the inspector, so popups, screens, flyoffs,
 * HUDs, tutorials and widgets are created by asking for their type. on_setup must run before any
 * instantiate call: it builds the static type-to-resource map, then calls the static register
 * method of each mapped tutorial type. instantiate<T> looks up T, loads its prefab through
 * ResourceManager and either creates it through GameHelper.instantiate_singleton or clones it and
 * returns the clone's T component. An overload places that clone under an anchor. Awake installs
 * this component as the singleton instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Diagnostics;

/// <summary>
/// This MonoBehaviourSingleton holds references to the core UI prefabs in the application.
/// Using references instead of direct access will allow compile time checking instead of
/// runtime loading errors for any prefab that is missing or mispelled.
/// </summary>
public class UIPrefabReferences : MonoBehaviourSingleton<UIPrefabReferences>
{
    #region Prefab Asset Instance Variables
    /// <summary>
    /// Flyoff prefab references. on_setup pairs each one with the class of matching name, e.g. this
    /// field with FlyoffBinBoost. An unassigned field still goes into the map, as a null value, so
    /// its type is found by the lookup rather than missing.
    /// </summary>
    [SerializeField]
    private ResourceID m_flyoff_bin_boost;

    [SerializeField]
    private ResourceID m_flyoff_bin_claw;

    [SerializeField]
    private ResourceID m_flyoff_bin_currency_limited;

    [SerializeField]
    private ResourceID m_flyoff_bin_currency_premium;

    [SerializeField]
    private ResourceID m_flyoff_bin_currency_primary;

    [SerializeField]
    private ResourceID m_flyoff_bin_prize;

    [SerializeField]
    private ResourceID m_flyoff_bin_prize_complete;

    [SerializeField]
    private ResourceID m_flyoff_bin_xp;

    [SerializeField]
    private ResourceID m_flyoff_boost_currency_limited;

    [SerializeField]
    private ResourceID m_flyoff_boost_currency_premium;

    [SerializeField]
    private ResourceID m_flyoff_boost_currency_primary;

    [SerializeField]
    private ResourceID m_flyoff_boost_xp;

    [SerializeField]
    private ResourceID m_flyoff_claw_boost;

    [SerializeField]
    private ResourceID m_flyoff_claw_currency_limited;

    [SerializeField]
    private ResourceID m_flyoff_claw_currency_premium;

    [SerializeField]
    private ResourceID m_flyoff_claw_currency_primary;

    [SerializeField]
    private ResourceID m_flyoff_claw_xp;

    [SerializeField]
    private ResourceID m_flyoff_currency_limited_xp;

    [SerializeField]
    private ResourceID m_flyoff_currency_premium_xp;

    [SerializeField]
    private ResourceID m_flyoff_currency_primary_xp;

    [SerializeField]
    private ResourceID m_flyoff_popup_boost;

    /// <summary>
    /// The _00 and _01 suffixes belong to separate classes (FlyoffPopupCurrencyLimited00 and
    /// FlyoffPopupCurrencyLimited01), so each variant is requested by its own type.
    /// </summary>
    [SerializeField]
    private ResourceID m_flyoff_popup_currency_limited_00;

    [SerializeField]
    private ResourceID m_flyoff_popup_currency_limited_01;

    [SerializeField]
    private ResourceID m_flyoff_popup_currency_premium_00;

    [SerializeField]
    private ResourceID m_flyoff_popup_currency_premium_01;

    [SerializeField]
    private ResourceID m_flyoff_popup_currency_primary_00;

    [SerializeField]
    private ResourceID m_flyoff_popup_points;

    [SerializeField]
    private ResourceID m_flyoff_popup_points_bonus;

    [SerializeField]
    private ResourceID m_flyoff_popup_prize_wheel_prize;

    [SerializeField]
    private ResourceID m_flyoff_popup_xp;

    [SerializeField]
    private ResourceID m_flyoff_prize_line_xp;

    [SerializeField]
    private ResourceID m_flyoff_prize_wheel_currency_premium;

    [SerializeField]
    private ResourceID m_flyoff_screen_currency_limited;

    [SerializeField]
    private ResourceID m_flyoff_screen_currency_primary;

    [SerializeField]
    private ResourceID m_flyoff_screen_upgrade;

    [SerializeField]
    private ResourceID m_flyoff_text_down;

    [SerializeField]
    private ResourceID m_flyoff_text_up;

    [SerializeField]
    private ResourceID m_flyoff_toast_boost_offer;

    /// <summary>
    /// The two HUD prefabs, mapped to HUDBottom and HUDTop.
    /// </summary>
    [SerializeField]
    private ResourceID m_hud_bottom;

    [SerializeField]
    private ResourceID m_hud_top;

    /// <summary>
    /// Popup prefabs, each paired with the Popup class named after the field, so
    /// instantiate&lt;PopupQuit&gt;() loads m_popup_quit.
    /// </summary>
    [SerializeField]
    private ResourceID m_popup_boost_offer;

    [SerializeField]
    private ResourceID m_popup_claw_attribute;

    [SerializeField]
    private ResourceID m_popup_claw_sell;

    /// <summary>
    /// Mapped to PopupConfirmation, the type PopupBase.confirm_purchase asks PopupManager for.
    /// </summary>
    [SerializeField]
    private ResourceID m_popup_confirmation;

    [SerializeField]
    private ResourceID m_popup_facebook_invite;

    [SerializeField]
    private ResourceID m_popup_facebook_share;

    [SerializeField]
    private ResourceID m_popup_generic_message;

    [SerializeField]
    private ResourceID m_popup_level_up;

    [SerializeField]
    private ResourceID m_popup_login_reward;

    [SerializeField]
    private ResourceID m_popup_machine_complete;

    [SerializeField]
    private ResourceID m_popup_missions;

    [SerializeField]
    private ResourceID m_popup_mystery_reward;

    [SerializeField]
    private ResourceID m_popup_prize_info;

    [SerializeField]
    private ResourceID m_popup_prize_wheel;

    [SerializeField]
    private ResourceID m_popup_quit;

    [SerializeField]
    private ResourceID m_popup_rate_us;

    [SerializeField]
    private ResourceID m_popup_player_resource_info;

    [SerializeField]
    private ResourceID m_popup_player_resource_offer;

    [SerializeField]
    private ResourceID m_popup_sale_currency_premium;

    [SerializeField]
    private ResourceID m_popup_settings;

    [SerializeField]
    private ResourceID m_popup_starter_pack;

    [SerializeField]
    private ResourceID m_popup_video_not_ready;

    [SerializeField]
    private ResourceID m_popup_watch_videos;

    /// <summary>
    /// Unlike its neighbours, this field is paired with PopupXPromo rather than a class spelled
    /// like the field.
    /// </summary>
    [SerializeField]
    private ResourceID m_popup_cross_promo;

    /// <summary>
    /// Screen prefabs, mapped to ScreenClaws, ScreenMachines, ScreenPrizeLines, ScreenPrizeWheel
    /// and ScreenShop.
    /// </summary>
    [SerializeField]
    private ResourceID m_screen_claws;

    [SerializeField]
    private ResourceID m_screen_machines;

    [SerializeField]
    private ResourceID m_screen_prize_lines;

    [SerializeField]
    private ResourceID m_screen_prize_wheel;

    [SerializeField]
    private ResourceID m_screen_shop;

    [SerializeField]
    private ResourceID m_toaster;

    /// <summary>
    /// Tutorial prefabs. on_setup maps each one to its numbered class, and register_tutorials then
    /// calls register on every type in the map that derives from TutorialBase.
    /// </summary>
    [SerializeField]
    private ResourceID m_tutorial_capsule_unlock_00;

    [SerializeField]
    private ResourceID m_tutorial_capsule_unlock_01;

    [SerializeField]
    private ResourceID m_tutorial_capsule_unlock_02;

    [SerializeField]
    private ResourceID m_tutorial_currency_limited_01;

    [SerializeField]
    private ResourceID m_tutorial_free_prize_wheel_spin_00;

    /// <summary>
    /// Has no access modifier, which in C# makes it private like the rest. It is mapped to
    /// TutorialHUDBottomClaws00.
    /// </summary>
    [SerializeField]
    ResourceID m_tutorial_hud_bottom_claws_00;

    [SerializeField]
    private ResourceID m_tutorial_hud_bottom_grab_00;

    [SerializeField]
    private ResourceID m_tutorial_hud_bottom_grab_01;

    [SerializeField]
    private ResourceID m_tutorial_joystick_00;

    [SerializeField]
    private ResourceID m_tutorial_joystick_01;

    [SerializeField]
    private ResourceID m_tutorial_screen_claws_00;

    [SerializeField]
    private ResourceID m_tutorial_screen_claws_01;

    [SerializeField]
    private ResourceID m_tutorial_screen_machine_00;

    [SerializeField]
    private ResourceID m_tutorial_screen_machine_01;

    [SerializeField]
    private ResourceID m_tutorial_screen_prize_lines_00;

    [SerializeField]
    private ResourceID m_tutorial_screen_prize_lines_01;

    [SerializeField]
    private ResourceID m_tutorial_screen_prize_wheel_00;

    [SerializeField]
    private ResourceID m_tutorial_screen_prize_wheel_01;

    [SerializeField]
    private ResourceID m_tutorial_toast_prize_line_00;

    [SerializeField]
    private ResourceID m_tutorial_toast_prize_line_01;

    [SerializeField]
    private ResourceID m_tutorial_toast_prize_line_02;

    [SerializeField]
    private ResourceID m_tutorial_boosts_00;

    [SerializeField]
    private ResourceID m_tutorial_boosts_01;

    [SerializeField]
    private ResourceID m_tutorial_boosts_02;

    [SerializeField]
    private ResourceID m_tutorial_boosts_03;

    [SerializeField]
    private ResourceID m_tutorial_boosts_04;

    /// <summary>
    /// Widget prefabs, mapped to WidgetDebug, WidgetObjectiveIcon and, for m_widget_reward,
    /// WidgetRewardIcon.
    /// </summary>
    [SerializeField]
    private ResourceID m_widget_debug;

    [SerializeField]
    private ResourceID m_widget_objective_icon;

    [SerializeField]
    private ResourceID m_widget_reward;


    #endregion

    #region Mapping Functions

    /// <summary>
    /// Static, so instantiate&lt;T&gt; works without a reference to the instance. It stays null
    /// until on_setup runs, and each later on_setup replaces the whole map rather than merging into
    /// it.
    /// </summary>
    private static Dictionary<Type, ResourceID> s_prefab_mappings = null;

    #endregion

    #region Static Accessors

    /// <summary>
    /// Returns an MonoBehaviour instance of the window created from the prefab
    /// </summary>
    public static T instantiate<T>(bool singleton = true) where T : MonoBehaviour
    {
        // The lookup uses the exact type, so a subclass of a mapped class is not found and gets
        // null. Calling this before on_setup throws, because the map is still null.
        ResourceID resource_id = null;
        if (!s_prefab_mappings.TryGetValue(typeof(T), out resource_id))
            return null;

        GameObject prefab = ResourceManager.load_prefab(resource_id);
        // A failed load returns null before anything is created.
        if (prefab == null)
            return null;

        // The singleton path hands the prefab to GameHelper.instantiate_singleton and returns its
        // result as is.
        if (singleton)
            return GameHelper.instantiate_singleton<T>(prefab);
        else
        {
            // Otherwise a fresh copy of the prefab is made on every call, so repeated calls give
            // separate objects.
            GameObject instance = GameObject.Instantiate(prefab.gameObject) as GameObject;
            if (instance == null)
                return null;

            // Returns null when the clone's root object has no T component. The clone itself is
            // not destroyed here.
            return instance.GetComponent<T>();
        }
    }

    /// <summary>
    /// Returns an MonoBehaviour instance of the window created from the prefab
    /// </summary>
    public static T instantiate<T>(Transform anchor) where T : MonoBehaviour
    {
        // Always creates a non-singleton clone, whatever the default of the other overload.
        var instance = instantiate<T>(false);
        if (instance != null)
        {
            // Setting parent keeps the world position, so the locals are reset afterwards to
            // position the clone against the anchor.
            instance.transform.parent = anchor;
            GameHelper.reset_locals(instance.transform);
        }
        return instance;
    }

    #endregion

    #region MonoBehaviourSingleton Instance Methods

    /// <summary>
    /// This function loads all of the prefabs from the referenced resources.
    /// Validates the static mapping function.
    /// </summary>
    public void on_setup()
    {
        // The map is built in a local and published only at the end. If an Add throws, the
        // previous map in s_prefab_mappings stays as it was.
        Dictionary<Type, ResourceID> prefab_mapping = new Dictionary<Type, ResourceID>();
        
        // Prefab Asset Static Variables
        prefab_mapping.Add(typeof(FlyoffBinBoost), m_flyoff_bin_boost);
        // Dictionary.Add throws ArgumentException for a type added twice, so each class can map to
        // only one prefab. A field can still appear under more than one type.
        prefab_mapping.Add(typeof(FlyoffBinClaw), m_flyoff_bin_claw);
        prefab_mapping.Add(typeof(FlyoffBinCurrencyLimited), m_flyoff_bin_currency_limited);
        prefab_mapping.Add(typeof(FlyoffBinCurrencyPremium), m_flyoff_bin_currency_premium);
        prefab_mapping.Add(typeof(FlyoffBinCurrencyPrimary), m_flyoff_bin_currency_primary);
        prefab_mapping.Add(typeof(FlyoffBinPrize), m_flyoff_bin_prize);
        prefab_mapping.Add(typeof(FlyoffBinPrizeComplete), m_flyoff_bin_prize_complete);
        prefab_mapping.Add(typeof(FlyoffBinXP), m_flyoff_bin_xp);
        prefab_mapping.Add(typeof(FlyoffBoostCurrencyLimited), m_flyoff_boost_currency_limited);
        prefab_mapping.Add(typeof(FlyoffBoostCurrencyPremium), m_flyoff_boost_currency_premium);
        prefab_mapping.Add(typeof(FlyoffBoostCurrencyPrimary), m_flyoff_boost_currency_primary);
        prefab_mapping.Add(typeof(FlyoffBoostXP), m_flyoff_boost_xp);
        prefab_mapping.Add(typeof(FlyoffClawBoost), m_flyoff_claw_boost);
        prefab_mapping.Add(typeof(FlyoffClawCurrencyLimited), m_flyoff_claw_currency_limited);
        prefab_mapping.Add(typeof(FlyoffClawCurrencyPremium), m_flyoff_claw_currency_premium);
        prefab_mapping.Add(typeof(FlyoffClawCurrencyPrimary), m_flyoff_claw_currency_primary);
        prefab_mapping.Add(typeof(FlyoffClawXP), m_flyoff_claw_xp);
        prefab_mapping.Add(typeof(FlyoffCurrencyLimitedXP), m_flyoff_currency_limited_xp);
        prefab_mapping.Add(typeof(FlyoffCurrencyPremiumXP), m_flyoff_currency_premium_xp);
        prefab_mapping.Add(typeof(FlyoffCurrencyPrimaryXP), m_flyoff_currency_primary_xp);
        prefab_mapping.Add(typeof(FlyoffPopupBoost), m_flyoff_popup_boost);
        prefab_mapping.Add(typeof(FlyoffPopupCurrencyLimited00), m_flyoff_popup_currency_limited_00);
        prefab_mapping.Add(typeof(FlyoffPopupCurrencyLimited01), m_flyoff_popup_currency_limited_01);
        prefab_mapping.Add(typeof(FlyoffPopupCurrencyPremium00), m_flyoff_popup_currency_premium_00);
        prefab_mapping.Add(typeof(FlyoffPopupCurrencyPremium01), m_flyoff_popup_currency_premium_01);
        prefab_mapping.Add(typeof(FlyoffPopupCurrencyPrimary00), m_flyoff_popup_currency_primary_00);
        prefab_mapping.Add(typeof(FlyoffPopupPoints), m_flyoff_popup_points);
        prefab_mapping.Add(typeof(FlyoffPopupPointsBonus), m_flyoff_popup_points_bonus);
        prefab_mapping.Add(typeof(FlyoffPopupPrizeWheelPrize), m_flyoff_popup_prize_wheel_prize);
        prefab_mapping.Add(typeof(FlyoffPopupXP), m_flyoff_popup_xp);
        prefab_mapping.Add(typeof(FlyoffPrizeLineXP), m_flyoff_prize_line_xp);
        prefab_mapping.Add(typeof(FlyoffPrizeWheelCurrencyPremium), m_flyoff_prize_wheel_currency_premium);
        prefab_mapping.Add(typeof(FlyoffScreenCurrencyLimited), m_flyoff_screen_currency_limited);
        prefab_mapping.Add(typeof(FlyoffScreenCurrencyPrimary), m_flyoff_screen_currency_primary);
        prefab_mapping.Add(typeof(FlyoffScreenUpgrade), m_flyoff_screen_upgrade);
        prefab_mapping.Add(typeof(FlyoffTextDown), m_flyoff_text_down);
        prefab_mapping.Add(typeof(FlyoffTextUp), m_flyoff_text_up);
        prefab_mapping.Add(typeof(FlyoffToastBoostOffer), m_flyoff_toast_boost_offer);
        prefab_mapping.Add(typeof(HUDBottom), m_hud_bottom);
        prefab_mapping.Add(typeof(HUDTop), m_hud_top);
        prefab_mapping.Add(typeof(PopupBoostOffer), m_popup_boost_offer);
        prefab_mapping.Add(typeof(PopupClawAttribute), m_popup_claw_attribute);
        prefab_mapping.Add(typeof(PopupClawSell), m_popup_claw_sell);
        prefab_mapping.Add(typeof(PopupConfirmation), m_popup_confirmation);
        prefab_mapping.Add(typeof(PopupFacebookInvite), m_popup_facebook_invite);
        prefab_mapping.Add(typeof(PopupFacebookShare), m_popup_facebook_share);
        prefab_mapping.Add(typeof(PopupGenericMessage), m_popup_generic_message);
        prefab_mapping.Add(typeof(PopupLevelUp), m_popup_level_up);
        prefab_mapping.Add(typeof(PopupLoginReward), m_popup_login_reward);
        prefab_mapping.Add(typeof(PopupMachineComplete), m_popup_machine_complete);
        prefab_mapping.Add(typeof(PopupMissions), m_popup_missions);
        prefab_mapping.Add(typeof(PopupMysteryReward), m_popup_mystery_reward);
        prefab_mapping.Add(typeof(PopupPrizeInfo), m_popup_prize_info);
        prefab_mapping.Add(typeof(PopupPrizeWheel), m_popup_prize_wheel);
        prefab_mapping.Add(typeof(PopupQuit), m_popup_quit);
        prefab_mapping.Add(typeof(PopupRateUs), m_popup_rate_us);
        prefab_mapping.Add(typeof(PopupPlayerResourceInfo), m_popup_player_resource_info);
        prefab_mapping.Add(typeof(PopupPlayerResourceOffer), m_popup_player_resource_offer);
        prefab_mapping.Add(typeof(PopupSaleCurrencyPremium), m_popup_sale_currency_premium);
        prefab_mapping.Add(typeof(PopupSettings), m_popup_settings);
        prefab_mapping.Add(typeof(PopupStarterPack), m_popup_starter_pack);
        prefab_mapping.Add(typeof(PopupVideoNotReady), m_popup_video_not_ready);
        prefab_mapping.Add(typeof(PopupWatchVideos), m_popup_watch_videos);
        prefab_mapping.Add(typeof(PopupXPromo), m_popup_cross_promo);
        prefab_mapping.Add(typeof(ScreenClaws), m_screen_claws);
        prefab_mapping.Add(typeof(ScreenMachines), m_screen_machines);
        prefab_mapping.Add(typeof(ScreenPrizeLines), m_screen_prize_lines);
        prefab_mapping.Add(typeof(ScreenPrizeWheel), m_screen_prize_wheel);
        prefab_mapping.Add(typeof(ScreenShop), m_screen_shop);
        prefab_mapping.Add(typeof(Toaster), m_toaster);
        prefab_mapping.Add(typeof(TutorialCapsuleUnlock00), m_tutorial_capsule_unlock_00);
        prefab_mapping.Add(typeof(TutorialCapsuleUnlock01), m_tutorial_capsule_unlock_01);
        prefab_mapping.Add(typeof(TutorialCapsuleUnlock02), m_tutorial_capsule_unlock_02);
        prefab_mapping.Add(typeof(TutorialCurrencyLimited01), m_tutorial_currency_limited_01);
        prefab_mapping.Add(typeof(TutorialFreePrizeWheelSpin00), m_tutorial_free_prize_wheel_spin_00);
        prefab_mapping.Add(typeof(TutorialHUDBottomClaws00), m_tutorial_hud_bottom_claws_00);
        prefab_mapping.Add(typeof(TutorialHUDBottomGrab00), m_tutorial_hud_bottom_grab_00);
        prefab_mapping.Add(typeof(TutorialHUDBottomGrab01), m_tutorial_hud_bottom_grab_01);
        prefab_mapping.Add(typeof(TutorialJoystick00), m_tutorial_joystick_00);
        prefab_mapping.Add(typeof(TutorialJoystick01), m_tutorial_joystick_01);
        prefab_mapping.Add(typeof(TutorialScreenClaws00), m_tutorial_screen_claws_00);
        prefab_mapping.Add(typeof(TutorialScreenClaws01), m_tutorial_screen_claws_01);
        prefab_mapping.Add(typeof(TutorialScreenMachine00), m_tutorial_screen_machine_00);
        prefab_mapping.Add(typeof(TutorialScreenMachine01), m_tutorial_screen_machine_01);
        prefab_mapping.Add(typeof(TutorialScreenPrizeLines00), m_tutorial_screen_prize_lines_00);
        prefab_mapping.Add(typeof(TutorialScreenPrizeLines01), m_tutorial_screen_prize_lines_01);
        prefab_mapping.Add(typeof(TutorialScreenPrizeWheel00), m_tutorial_screen_prize_wheel_00);
        prefab_mapping.Add(typeof(TutorialScreenPrizeWheel01), m_tutorial_screen_prize_wheel_01);
        prefab_mapping.Add(typeof(TutorialToastPrizeLine00), m_tutorial_toast_prize_line_00);
        prefab_mapping.Add(typeof(TutorialToastPrizeLine01), m_tutorial_toast_prize_line_01);
        prefab_mapping.Add(typeof(TutorialToastPrizeLine02), m_tutorial_toast_prize_line_02);
        prefab_mapping.Add(typeof(TutorialBoosts00), m_tutorial_boosts_00);
        prefab_mapping.Add(typeof(TutorialBoosts01), m_tutorial_boosts_01);
        prefab_mapping.Add(typeof(TutorialBoosts02), m_tutorial_boosts_02);
        prefab_mapping.Add(typeof(TutorialBoosts03), m_tutorial_boosts_03);
        prefab_mapping.Add(typeof(TutorialBoosts04), m_tutorial_boosts_04);
        prefab_mapping.Add(typeof(WidgetDebug), m_widget_debug);
        prefab_mapping.Add(typeof(WidgetObjectiveIcon), m_widget_objective_icon);
        prefab_mapping.Add(typeof(WidgetRewardIcon), m_widget_reward);
        // Must be assigned before register_tutorials, which walks s_prefab_mappings rather than
        // the local.
        s_prefab_mappings = prefab_mapping;

        register_tutorials();
    }

    /// <summary>
    /// Validates that the file after the final '/' matches the prefab class name.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void validate()
    {
        foreach (var mapping in s_prefab_mappings)
        {
            // Type.ToString gives the namespace-qualified name, which equals the plain class name
            // only for types in the global namespace.
            string class_name = mapping.Key.ToString();
            string path = ResourceRecords.Instance.get_path(mapping.Value);
            // Takes the text after the last '/'. A path like "UI/Popups/PopupQuit" yields
            // "PopupQuit", and a path with no '/' yields the whole path, because -1 + 1 is 0.
            string file_name = path.Substring(path.LastIndexOf('/') + 1);
            if (!class_name.Equals(file_name))
            {
            }
        }
    }

    private void register_tutorials()
    {
        foreach (var mapping in s_prefab_mappings)
        {
            // IsSubclassOf is true for direct and indirect subclasses of TutorialBase but false
            // for TutorialBase itself.
            if (mapping.Key.IsSubclassOf(typeof(TutorialBase)))
            {
                // GetMethod by name finds only public methods. A type with no public register is
                // skipped. Overloads named register would make GetMethod throw
                // AmbiguousMatchException.
                MethodInfo method = mapping.Key.GetMethod("register");
                if (method == null)
                    continue;

                // With a null target and null arguments, this succeeds only if register is static
                // and takes no parameters. Otherwise Invoke throws.
                method.Invoke(null, null);
            }
        }
    }

    void Awake()
    {
        // Sets the shared instance when the component wakes. It does not build the map, so
        // on_setup must still be called before any instantiate.
        MonoBehaviourSingleton<UIPrefabReferences>.Instance = this;
    }

    #endregion
}
