/*
 * Builds a paged, nested debug menu on an NGUI popup list, plus a corner label that shows live
 * diagnostic lines. Each menu is a FunctionMenu whose Populate delegate rebuilds it from current
 * game state and opens it. A stack of those menus drives going back. All menus share one paging
 * offset, and the label under each selection is looked up to find the action to run. Game events
 * hide or show the panel and drop menus that stop applying when screens change. Update composes
 * the info lines, pages on the scroll wheel and re-runs Populate on a menu's auto-refresh
 * interval.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// MonoBehaviour that owns the debug panel. init must run before the other handlers, because it
/// registers every game-event listener and places the widget from the saved anchor side.
/// </summary>
public class WidgetDebug : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Label of the entry that set_current_menu appends to every menu except the main one. It is
    /// added last, so on a menu longer than one page it shows only near the end of the list.
    /// </summary>
    const string BACK_SELECTION = "...Go Back";
    const string START_SALE = "Start {0} sale";
    /// <summary>
    /// SaveSystem key under which change_anchor stores the primary anchor side, so init can restore
    /// it on the next launch.
    /// </summary>
    const string ANCHOR_SAVE_KEY = "DebugAnchor";
    /// <summary>
    /// NGUI color-markup prefix put in front of labels whose toggle or state is currently on.
    /// Because it becomes part of the label, it is also part of the dictionary key that selection
    /// looks up.
    /// </summary>
    const string COLOR_ACTIVE = "[92CD00]";

    /// <summary>
    /// Horizontal distance subtracted from the paging arrows' offset in refresh_buttons.
    /// </summary>
    const float BUTTON_PADDING = 5.0f;

    /// <summary>
    /// Page size of the popup list. set_current_menu shows at most this many labels starting at
    /// m_function_index, and the paging arithmetic in on_up_click, on_down_click and
    /// refresh_buttons steps by it.
    /// </summary>
    const int NUM_ITEMS = 11;
    #endregion

    #region Properties
    [SerializeField]
    UIPanel m_panel = null;

    [SerializeField]
    UIPopupList m_popup_list = null;

    [SerializeField]
    GameObject m_button_down = null;

    [SerializeField]
    GameObject m_button_up = null;

    [SerializeField]
    GameObject m_button_skip = null;

    /// <summary>
    /// The primary anchor holds the widget's screen corner, either BottomLeft or BottomRight. The
    /// secondary anchor is kept on the opposite corner and decides how reposition_info offsets the
    /// info label.
    /// </summary>
    [SerializeField] UIAnchor m_anchor_primary = null;
    [SerializeField] UIAnchor m_anchor_secondary = null;

    [SerializeField]
    UILabel m_label_info = null;

    /// <summary>
    /// Passed to every OnClickRepeater that open_sub_menu attaches to list rows of a menu that
    /// allows click-repeat.
    /// </summary>
    [SerializeField]
    float m_repeater_click_rate = 0.0f;

    [SerializeField]
    float m_repeater_delay = 0.0f;

    /// <summary>
    /// Menu whose labels are currently in the list. It stays null until the first on_debug_click,
    /// which is how that method knows to build the main menu.
    /// </summary>
    FunctionMenu m_current_menu = null;

    /// <summary>
    /// History of opened menus. The main menu is pushed first and go_back_a_menu only pops while
    /// more than one entry remains, so the bottom entry is always the main menu. The top entry may
    /// be an older build of the menu in m_current_menu, because a refresh replaces m_current_menu
    /// without pushing.
    /// </summary>
    Stack<FunctionMenu> m_menu_stack = new Stack<FunctionMenu>();
    /// <summary>
    /// Holds the FPSCounter that toggle_fps_info adds. Being non-null is what marks the FPS lines
    /// as on.
    /// </summary>
    FPSCounter m_fps_counter = null;
    /// <summary>
    /// Providers of the info label's lines, shown in list order. Entries are compared by delegate
    /// equality, that is by target and method, so a freshly converted method group matches an entry
    /// already stored.
    /// </summary>
    List<Func<string>> m_info_functions = new List<Func<string>>();
    UISprite m_background_info = null;
    /// <summary>
    /// Time.time of the last refresh_menu, which Update compares against the current menu's
    /// AutoRefreshInterval.
    /// </summary>
    float m_last_refresh_time = 0.0f;

    // Menu functions require specific int as arguments, and need to be on
    // an Update loop with string values from the popup
    int m_function_index = 0;
    /// <summary>
    /// Currently picked prize-wheel slot. It lives on the widget, so it keeps its value between
    /// openings of the wheel menu.
    /// </summary>
    int m_prize_wheel_index = 0;
    #endregion

    #region Methods
    /// <summary>
    /// One-time setup. It resets the popup's value, hides the info label, restores the saved
    /// corner, positions the arrows, then subscribes to the events that hide, show and trim the
    /// menu.
    /// </summary>
    public void init()
    {
        // Reset
        m_popup_list.value = "Debug";

        // Background
        m_background_info = m_label_info.GetComponentInChildren<UISprite>();
        NGUITools.SetActive(m_label_info, false);

        // Relocate depending on saved anchor
        UIAnchor.Side saved = SaveSystem.get_enum<UIAnchor.Side>(ANCHOR_SAVE_KEY, m_anchor_primary.side);
        if (saved == UIAnchor.Side.BottomRight)
        {
            m_anchor_primary.side = UIAnchor.Side.BottomRight;
            m_anchor_secondary.side = UIAnchor.Side.BottomLeft;
            // Mirrors the list's x position so it sits on the right-hand side. change_anchor does
            // the same flip each time the corner toggles.
            m_popup_list.transform.localPosition = new Vector3(-m_popup_list.transform.localPosition.x, m_popup_list.transform.localPosition.y, 0.0f);
        }
        reposition_info();
        refresh_buttons();

        // Register listeners
        UICamera.onScreenResize += on_screen_resize_listener;
        Main.on_machine_setup_start_event += on_machine_setup_start_listener;
        Main.on_machine_setup_complete_event += on_machine_setup_complete_listener;
        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
        ScreenBase.on_screen_show_event += on_screen_show_listener;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
        ScreenPrizeWheel.on_prize_wheel_spin_event += on_prize_wheel_spin_listener;
        ScreenPrizeWheel.on_prize_wheel_complete_event += on_prize_wheel_complete_listener;
        ToastBase.on_dismiss_tweens_finished_event += on_toast_dismiss_tweens_finished_listener;
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
        TutorialBase.on_tutorial_show_event += on_tutorial_show_listener;
    }

    // Close Debug Widget, or open initial menu
    public void on_debug_click()
    {
        if (m_popup_list.isOpen)
        {
            m_popup_list.Close();
            refresh_buttons();
        }
        else if (m_current_menu == null)
        {
            create_main_menu();
        }
        else
        {
            refresh_menu();
        }
    }
    #endregion

    #region Listeners
    // Refresh the buttons
    public void on_skip_click()
    {
        refresh_buttons();
    }

    // Shift the popup list selections up by a page
    public void on_up_click()
    {
        // The arrow is active only when an earlier page exists, so this check also stops Update's
        // scroll-wheel paging at the first page.
        if (!m_button_up.activeSelf)
        {
            return;
        }

        // Example: with 15 labels and an offset of 4, this gives max(0, 4 - 11) = 0.
        m_function_index = Math.Max(0, m_function_index - NUM_ITEMS);
        refresh_menu();
    }

    // Shift the popup list selections down by a page
    public void on_down_click()
    {
        if (!m_button_down.activeSelf)
        {
            return;
        }

        // Moves forward one page but never past the point where the last page would be shorter
        // than NUM_ITEMS. Example: 15 labels at offset 0 gives min(max(0, 15 - 11), 0 + 11) = 4,
        // so labels 4 to 14 show and that page overlaps the first one.
        m_function_index = Math.Min(Mathf.Max(0, m_current_menu.FunctionDictionary.Keys.Count - NUM_ITEMS), m_function_index + NUM_ITEMS);
        refresh_menu();
    }

    // handles button press sound
    public void on_menu_item_selected()
    {
        if (m_current_menu == null)
        {
            return;
        }

        Action action = null;
        // A label that is missing from the dictionary, or mapped to null, only clears the
        // selection and skips the sound and the refresh.
        if (!m_current_menu.FunctionDictionary.TryGetValue(m_popup_list.value, out action) || action == null)
        {
            m_popup_list.value = null;
            return;
        }

        // Sound
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ButtonMinor);
        
        // Execute
        action();

        // Refresh if it is needed
        if (!m_current_menu.CanClickRepeat)
        {
            refresh_menu();
        }
        
        // Clean up
        m_popup_list.value = null;
    }
    #endregion

    #region Sub Menus
    /// <summary>
    /// Root menu. Its Populate is create_main_menu, which set_current_menu compares against so that
    /// no back entry is added here.
    /// </summary>
    void create_main_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(create_main_menu);

        // Do not allow invoking World when in use not on home screen
        if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
        {
            menu.insert_into_menu("World...", on_world_menu);
        }

        menu.insert_into_menu("Claw...", on_claw_menu);
        menu.insert_into_menu("Boosts...", on_boosts_menu);
        menu.insert_into_menu("Powers...", on_powers_menu);
        menu.insert_into_menu("PrizeLines...", on_prize_line_menu);
        menu.insert_into_menu("Resource...", on_resource_menu);
        menu.insert_into_menu("UI...", on_ui_menu);
        menu.insert_into_menu("Statistics...", on_statistics_menu);
        menu.insert_into_menu("Plugins...", on_plugins_menu);
        menu.insert_into_menu("System...", on_system_menu);

        // Open
        open_sub_menu(menu);
    }

    void on_world_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_world_menu);
        {
            menu.insert_into_menu("Clear", MonoBehaviourSingleton<WorldObjectFactory>.Instance.clear_all_world_objects);
            menu.insert_into_menu("Specific...", on_specific_category_menu);
            menu.insert_into_menu("Collect...", on_collect_menu);
            menu.insert_into_menu("Spawn...", on_spawn_menu);
            open_sub_menu(menu);
        }
    }

    void on_specific_category_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_specific_category_menu);
        {
            menu.insert_into_menu("Boost Capsules...", on_world_specific_capsules_menu<LootCapsuleBoost>);
            menu.insert_into_menu("Resource Capsules...", on_world_specific_capsules_menu<LootCapsuleResource>);
            menu.insert_into_menu("Claw Capsules...", on_world_specific_capsules_menu<LootCapsuleClaw>);
            menu.insert_into_menu("Mystery Reward Capsule...", on_world_specific_capsules_menu<LootCapsuleMysteryReward>);

            foreach (PrizeLine prize_line in MonoBehaviourSingleton<PrizeLineManager>.Instance.CurrentPrizeLines)
            {
                // Each lambda captures a fresh local for its own iteration, so every entry keeps
                // its own prize line whatever the foreach capture rules of the language version.
                PrizeLine pl = prize_line;
                menu.insert_into_menu(prize_line.DisplayName + "...", () => {
                    on_specific_prize_line_menu(pl);
                });
            }

            // Open
            open_sub_menu(menu);
        }
    }

    void on_specific_prize_line_menu(PrizeLine prize_line)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() => {
            on_specific_prize_line_menu(prize_line);
        });


        // Prizes
        List<LootPrize> prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_current_prizes(prize_line.PrizeLineType, SortType.Weight);

        for (int i = 0; i < prizes.Count; i++)
        {
            LootPrize prize = prizes[i];
            menu.insert_into_menu(prize.DisplayName, () => {
                on_world_specific_loot_menu(prize);
            });
        }

        // Open
        open_sub_menu(menu);
    }

    /// <summary>
    /// Lists the available capsules of type T. For the mystery-reward type it also shows a counter
    /// and refreshes every second so that counter stays current.
    /// </summary>
    void on_world_specific_capsules_menu<T>()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() => {
            on_world_specific_capsules_menu<T>();
        }, typeof(T) == typeof(LootCapsuleMysteryReward) ? 1.0f : 0.0f);

        if (typeof(T) == typeof(LootCapsuleMysteryReward))
        {
            menu.insert_into_menu("Grabs Until Queued: " + MonoBehaviourSingleton<WorldObjectFactory>.Instance.GrabsUntilCapsuleMysterReward.ToString("N0"));
        }

        // Capsules that are available
        List<LootCapsule> capsules = MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules<T>().FindAll(x => x.Utility > 0.0f);

        // Sort by smallest to largest uniqueIDs
        capsules.Sort(delegate(LootCapsule x, LootCapsule y) {
            return x.UniqueID.CompareTo(y.UniqueID);
        });

        for (int i = 0; i < capsules.Count; i++)
        {
            LootCapsule capsule = capsules[i];
            // Labels come from capsule.ToString(). Because insert_into_menu drops duplicate
            // labels, two capsules with the same text would produce a single entry.
            menu.insert_into_menu(capsule.ToString(), () => {
                on_world_specific_loot_menu(capsule);
            });
        }

        // Open
        open_sub_menu(menu);
    }

    /// <summary>
    /// Spawn/collect menu for one loot item. Click-repeat is on, so holding a row repeats its
    /// action. The count row is then patched in place by update_specific_loot_text instead of
    /// rebuilding the whole list.
    /// </summary>
    void on_world_specific_loot_menu(LootBase loot)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() => {
            on_world_specific_loot_menu(loot);
        }, 0.0f, true);

        // Do we have any in the world right now to collect?
        bool in_world = MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.FirstOrDefault(x => x.LootReference.UniqueID == loot.UniqueID);
        // With none in the world, the Collect label gets a color tag. The tag changes the label,
        // so it only changes when the menu is rebuilt.
        string spawn_prefix = in_world ? string.Empty : "[333333]";

        // Get all capsules in world
        List<WorldObject> in_world_objects = MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.FindAll(x => x.LootReference.UniqueID == loot.UniqueID);

        // Details
        menu.insert_into_menu(loot.DisplayName + ": " + in_world_objects.Count.ToString("N0"));

        menu.insert_into_menu("Spawn", () => {
            spawn_loot(loot);
        });

        menu.insert_into_menu(spawn_prefix + "Collect", () => {
            collect_loot(loot);
        });

        // Open
        open_sub_menu(menu);
    }

    void on_collect_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_collect_menu, 0.0f, true);
        {
            menu.insert_into_menu("Random", () => { });
            menu.insert_into_menu("Prize", () => { });
            menu.insert_into_menu("Capsule", () => { });
            menu.insert_into_menu("Boost Capsule", () => { });
            menu.insert_into_menu("Claw Capsule", () => { });
            menu.insert_into_menu("Resource Capsule", () => { });
            open_sub_menu(menu);
        }
    }

    void on_spawn_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_spawn_menu, 0.0f, true);
        {
            menu.insert_into_menu("Random", () => MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn_random(SpawnSource.Normal, true));
            menu.insert_into_menu("Prize", () => MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn_random<LootPrize>(SpawnSource.Normal, true));
            menu.insert_into_menu("Capsule", () => MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn_random<LootCapsule>(SpawnSource.Normal, true));
            menu.insert_into_menu("Boost Capsule", () => MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn_random<LootCapsuleBoost>(SpawnSource.Normal, true));
            menu.insert_into_menu("Claw Capsule", () => MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn_random<LootCapsuleClaw>(SpawnSource.Normal, true));
            menu.insert_into_menu("Resource Capsule", () => MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn_random<LootCapsuleResource>(SpawnSource.Normal, true));
            open_sub_menu(menu);
        }
    }
    
    void on_claw_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_claw_menu);
        {
            menu.insert_into_menu("Automate...", on_claw_automation_menu);
            menu.insert_into_menu("Cheats...", on_claw_cheats_menu);
            menu.insert_into_menu("Claw Inventory...", on_claw_inventory_menu);
            menu.insert_into_menu("Sell Inventory", () => { });
            menu.insert_into_menu("Add New Claw", () =>
            {
                // Takes index 0 of the current claw capsules, so it needs at least one claw
                // capsule; with an empty list the list indexer throws.
                MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules<LootCapsuleClaw>()[0].on_acquisition(AcquisitionType.ClawGrab);
            });
            open_sub_menu(menu);
        }
    }
    
    /// <summary>
    /// Shows the ClawAutomation toggles. Each label gets the active color prefix when its flag is
    /// set, and selecting it flips that flag. The rebuild after selection then updates the prefix.
    /// </summary>
    void on_claw_automation_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_claw_automation_menu);
        {
            if (MonoBehaviourSingleton<ClawAutomation>.Instance.Active)
            {
                // While automation runs, the highlighted entry stops it.
                menu.insert_into_menu(COLOR_ACTIVE + "Automate", MonoBehaviourSingleton<ClawAutomation>.Instance.stop);
            }
            else
            {
                menu.insert_into_menu("Automate", () =>
                {
                    MonoBehaviourSingleton<ClawAutomation>.Instance.start();
                    // Starting automation also closes the list so the debug menu does not cover
                    // play.
                    close_popup_list();
                });
            }

            menu.insert_into_menu((MonoBehaviourSingleton<ClawAutomation>.Instance.Guarantee ? COLOR_ACTIVE : string.Empty) + "Guarantee", () =>
            {
                MonoBehaviourSingleton<ClawAutomation>.Instance.Guarantee = !MonoBehaviourSingleton<ClawAutomation>.Instance.Guarantee;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawAutomation>.Instance.RefillOnEmpty ? COLOR_ACTIVE : string.Empty) + "Refill On Empty", () =>
            {
                MonoBehaviourSingleton<ClawAutomation>.Instance.RefillOnEmpty = !MonoBehaviourSingleton<ClawAutomation>.Instance.RefillOnEmpty;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawAutomation>.Instance.DismissUI ? COLOR_ACTIVE : string.Empty) + "Dismiss UI", () =>
            {
                MonoBehaviourSingleton<ClawAutomation>.Instance.DismissUI = !MonoBehaviourSingleton<ClawAutomation>.Instance.DismissUI;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawAutomation>.Instance.PortalMode ? COLOR_ACTIVE : string.Empty) + "Portal Mode", () =>
            {
                MonoBehaviourSingleton<ClawAutomation>.Instance.PortalMode = !MonoBehaviourSingleton<ClawAutomation>.Instance.PortalMode;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawAutomation>.Instance.AIRandom ? COLOR_ACTIVE : string.Empty) + "AI: Random", () =>
            {
                MonoBehaviourSingleton<ClawAutomation>.Instance.AIRandom = !MonoBehaviourSingleton<ClawAutomation>.Instance.AIRandom;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawAutomation>.Instance.AIMinMax ? COLOR_ACTIVE : string.Empty) + "AI: Min/Max", () =>
            {
                MonoBehaviourSingleton<ClawAutomation>.Instance.AIMinMax = !MonoBehaviourSingleton<ClawAutomation>.Instance.AIMinMax;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawAutomation>.Instance.AIPrizes ? COLOR_ACTIVE : string.Empty) + "AI: Prizes", () =>
            {
                MonoBehaviourSingleton<ClawAutomation>.Instance.AIPrizes = !MonoBehaviourSingleton<ClawAutomation>.Instance.AIPrizes;
            });
            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Cheat toggles, using the same pattern as the automation menu: colored when on, and flipped
    /// when selected.
    /// </summary>
    void on_claw_cheats_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_claw_cheats_menu);
        {
            menu.insert_into_menu((MonoBehaviourSingleton<ClawCheats>.Instance.AlwaysProc ? COLOR_ACTIVE : string.Empty) + "Always Proc", () =>
            {
                MonoBehaviourSingleton<ClawCheats>.Instance.AlwaysProc = !MonoBehaviourSingleton<ClawCheats>.Instance.AlwaysProc;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawCheats>.Instance.DisableForcedFailureChecks ? COLOR_ACTIVE : string.Empty) + "Disable Forced Failure Checks", () =>
            {
                MonoBehaviourSingleton<ClawCheats>.Instance.DisableForcedFailureChecks = !MonoBehaviourSingleton<ClawCheats>.Instance.DisableForcedFailureChecks;
            });
            menu.insert_into_menu((MonoBehaviourSingleton<ClawCheats>.Instance.Guarantee ? COLOR_ACTIVE : string.Empty) + "Guarantee", () =>
            {
                MonoBehaviourSingleton<ClawCheats>.Instance.Guarantee = !MonoBehaviourSingleton<ClawCheats>.Instance.Guarantee;
            });
            open_sub_menu(menu);
        }
    }

    void on_claw_inventory_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_claw_inventory_menu);
        {
            // One entry per owned claw. The label is the two-digit InstanceID plus the name, and
            // it is colored when the claw is ClawInventory.Current.
            for (int i = 0; i < MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count; i++)
            {
                ClawSaveData data = MonoBehaviourSingleton<ClawInventory>.Instance.Claws[i];
                // Example: InstanceID 3 named "Hook" gives "(03) Hook".
                string item_name = "(" + data.InstanceID.ToString("00") + ") " + data.DisplayName;

                // Indicate which claw is current
                if (data == ClawInventory.Current)
                {
                    item_name = COLOR_ACTIVE + item_name;
                }

                menu.insert_into_menu(item_name + "...", () =>
                {
                    // The colored, ID-prefixed name is passed on as the detail menu's header text.
                    on_claw_menu(data, item_name);
                });
            }

            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Detail menu for one claw, showing its level, IDs and attributes. Only the Upgrade entry
    /// changes anything.
    /// </summary>
    void on_claw_menu(ClawSaveData data, string item_name)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() => {
            on_claw_menu(data, item_name);
        });
        {
            menu.insert_into_menu(item_name + "(L " + data.Level.ToString() + "/" + data.LevelLimit.ToString() + ")");
            // Shows this claw's InstanceID next to the current claw's ID, for comparison.
            menu.insert_into_menu("ID: " + data.InstanceID.ToString() + " , " + ClawInventory.Current.InstanceID.ToString());

            // Upgrade is offered only while Level differs from LevelLimit.
            if (data.Level != data.LevelLimit)
            {
                menu.insert_into_menu("Upgrade", () =>
                {
                    data.upgrade();
                });
            }

            foreach (ClawAttribute attr in data.Attributes)
            {
                // Example: an attribute of bonus type Speed with 2 of 5 points reads "Speed
                // (2/5)".
                string attr_name = string.Format("{0} ({1}/{2})", attr.ClawBonusType, attr.Points, attr.PointLimit);
                menu.insert_into_menu(attr_name);
            }

            open_sub_menu(menu);
        }
    }

    void on_powers_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_powers_menu);
        {
            // One entry per power, each activating it as if from the shop with a count of 1.
            // Powers that share a DisplayName collapse into one entry, because insert_into_menu
            // ignores a label that is already present.
            for (int i = 0; i < MonoBehaviourSingleton<PowerManager>.Instance.Powers.Count; i++)
            {
                PowerBase power = MonoBehaviourSingleton<PowerManager>.Instance.Powers[i];
                menu.insert_into_menu(power.DisplayName, () =>
                {
                    power.activate(PowerActivationType.Shop, 1);
                });
            }
            open_sub_menu(menu);
        }
    }
    
    /// <summary>
    /// Refreshes every second so the offer timer and the active markers stay current.
    /// </summary>
    void on_boosts_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_boosts_menu, 1.0f);
        {
            menu.insert_into_menu("Next Offer Query: " + StringDefinitions.build_timer(MonoBehaviourSingleton<BoostManager>.Instance.TimeUntilOffer));
            
            menu.insert_into_menu("Clear All", () => {
                MonoBehaviourSingleton<BoostManager>.Instance.Boosts.ForEach(x => { });
            });

            List<Boost> boosts = MonoBehaviourSingleton<BoostManager>.Instance.Boosts;
            for (int i = 0; i < boosts.Count; i++)
            {
                // Can we activate this boost?
                Boost boost = boosts[i];
                // When the maximum number of boosts are already active, inactive boosts are listed
                // with a color tag and no submenu, so they cannot be chosen.
                if (MonoBehaviourSingleton<BoostManager>.Instance.HasMaxActiveBoosts && !boost.IsActive)
                {
                    menu.insert_into_menu("[555555]" + boost.DisplayName);
                    continue;
                }

                // Boost is active or not
                menu.insert_into_menu((boost.IsActive ? COLOR_ACTIVE : string.Empty) + boost.DisplayName + "...", () =>
                {
                    on_boost_specific_menu(boost);
                });
            }

            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Per-boost menu, refreshed every second so the remaining-time row counts down.
    /// </summary>
    void on_boost_specific_menu(Boost boost)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() => {
            on_boost_specific_menu(boost);
        }, 1.0f);
        {
            // Details
            if (boost.IsActive)
            {
                menu.insert_into_menu(StringDefinitions.build_timer(boost.TimeRemaining), () => { });

                // Extend and Activate both call activate with BoostActivationType.Shop. Which
                // label appears depends only on whether the boost is active.
                menu.insert_into_menu("Extend", () =>
                {
                    boost.activate(BoostActivationType.Shop);
                });

                menu.insert_into_menu("Reset", () => { });
            }
            else
            {
                menu.insert_into_menu("Activate", () =>
                {
                    boost.activate(BoostActivationType.Shop);
                });
            }

            open_sub_menu(menu);
        }
    }

    void on_prize_line_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_prize_line_menu);
        {
            menu.insert_into_menu("Reset", () => {   
                MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines.ForEach(x => { });
            });

            menu.insert_into_menu("Max", () => {
                MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines.ForEach(x => { });
            });
            
            menu.insert_into_menu("Specific...", on_specific_prize_line_menu);
            menu.insert_into_menu("Increase...", () =>
            {
                on_change_prize_line_menu(1);
            });
            menu.insert_into_menu("Decrease...", () =>
            {
                on_change_prize_line_menu(-1);
            });

            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Lists unlocked machines only. Each one leads to its prize lines.
    /// </summary>
    void on_specific_prize_line_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_specific_prize_line_menu);
        {
            List<Machine> machines = MonoBehaviourSingleton<MachineManager>.Instance.Machines;
            for (int i = 0; i < machines.Count; i++)
            {
                Machine machine = machines[i];
                if (machine.Unlocked)
                {
                    menu.insert_into_menu(machine.MachineType.ToString() + "...", () =>
                    {
                        on_specific_prize_line_machine_selected_menu(machine.MachineType);
                    });
                }
            }

            open_sub_menu(menu);
        }
    }

    void on_specific_prize_line_machine_selected_menu(MachineType type)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() => {
            on_specific_prize_line_machine_selected_menu(type);
        });
        {
            // Prize lines of the chosen machine, sorted by PrizeLineType.
            List<PrizeLine> prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines.FindAll(x => x.MachineType == type);

            // Sort by types
            prize_lines.Sort(delegate(PrizeLine x, PrizeLine y) {
                return x.PrizeLineType.CompareTo(y.PrizeLineType);
            });

            for (int i = 0; i < prize_lines.Count; i++)
            {
                PrizeLine prize_line = prize_lines[i];
                if (prize_line != null) 
                {
                    // Labels combine the display name and the bonus type, so lines with the same
                    // name stay distinct keys.
                    menu.insert_into_menu(prize_line.DisplayName + ": " + prize_line.BonusType.ToString() + "...", () =>
                    {
                        on_specific_prize_line_selected_menu(prize_line);
                    });
                }
            }

            open_sub_menu(menu);
        }
    } 

    void on_specific_prize_line_selected_menu(PrizeLine prize_line)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_specific_prize_line_selected_menu(prize_line);
        });
        {
            menu.insert_into_menu("Increase Tier (" + prize_line.Level + ")", () => { });

            menu.insert_into_menu("Decrease Tier (" + prize_line.Level + ")", () => { });

            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Shared by the Increase and Decrease entries. change_value, which is +1 or -1, is carried
    /// through both levels of submenu.
    /// </summary>
    void on_change_prize_line_menu(int change_value)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_change_prize_line_menu(change_value);
        });
        {
            List<Machine> machines = MonoBehaviourSingleton<MachineManager>.Instance.Machines;
            for (int i = 0; i < machines.Count; i++)
            {
                Machine machine = machines[i];
                if (machine.Unlocked)
                {
                    menu.insert_into_menu(machine.MachineType.ToString() + "...", () =>
                    {
                        on_change_prize_line_machine_selected(machine.MachineType, change_value);
                    });
                }
            }

            open_sub_menu(menu);
        }
    }

    void on_change_prize_line_machine_selected(MachineType type, int change_value)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_change_prize_line_machine_selected(type, change_value);
        });
        {
            List<PrizeLine> prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines.FindAll(x => x.MachineType == type);

            // Sort by types
            prize_lines.Sort(delegate(PrizeLine x, PrizeLine y) {
                return x.PrizeLineType.CompareTo(y.PrizeLineType);
            });

            for (int i = 0; i < prize_lines.Count; i++)
            {
                PrizeLine prize_line = prize_lines[i];
                if (prize_line != null)
                {
                    // Each row shows the line's level in front of its name and bonus type.
                    menu.insert_into_menu(string.Format(" ({0}/{1}) {2}::{3}", prize_line.Level, 6, prize_line.DisplayName, prize_line.BonusType.ToString()), () => { });
                }
            }

            open_sub_menu(menu);
        }
    }
    
    /// <summary>
    /// Each entry opens the same resource submenu with a display name and the PlayerResourceType
    /// behind it.
    /// </summary>
    void on_resource_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_resource_menu);
        {
            menu.insert_into_menu("XP...", () =>
            {
                on_resource_sub_menu("XP", PlayerResourceType.XP);
            });
            menu.insert_into_menu("Gems...", () =>
            {
                on_resource_sub_menu("Gems", PlayerResourceType.CurrencyPremium);
            });
            menu.insert_into_menu("Tickets...", () =>
            {
                on_resource_sub_menu("Tickets", PlayerResourceType.CurrencyPrimary);
            });
            menu.insert_into_menu("Coins...", () =>
            {
                on_resource_sub_menu("Coins", PlayerResourceType.CurrencyLimited);
            });
            menu.insert_into_menu("Free Spins...", () =>
            {
                on_resource_sub_menu("Free Spins", PlayerResourceType.PrizeWheelSpin);
            });
            open_sub_menu(menu);
        }
    }
    
    /// <summary>
    /// Shows the current amount and the ways to change it. The amount row is computed when the menu
    /// is built, so it updates on each rebuild after an action.
    /// </summary>
    void on_resource_sub_menu(string player_resource_name, PlayerResourceType type)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_resource_sub_menu(player_resource_name, type);
        });
        {
            // Current amount
            string current_amount = player_resource_name + ": " + MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(type).ToString("N0");
            menu.insert_into_menu(current_amount, () => { });

            if (type == PlayerResourceType.CurrencyLimited)
            {
                menu.insert_into_menu("Collection...", on_currency_limited_collection_menu);
            }
            
            menu.insert_into_menu("Add...", () => 
            {
                on_resource_add(player_resource_name, type);    
            });
                
            // XP below the level cap gets Set Level instead of Subtract and Clear. At the cap, and
            // for every other resource, Subtract and Clear are shown.
            if (type == PlayerResourceType.XP && !MonoBehaviourSingleton<Player>.Instance.IsAtLevelCap)
            {
                menu.insert_into_menu("Set Level...", on_set_player_level);
            }
            else
            {
                menu.insert_into_menu("Subtract...", () =>
                {
                    on_resource_subtract(player_resource_name, type);
                });

                menu.insert_into_menu("[BB0000]Clear " + player_resource_name, () =>
                {
                    // Removes the whole current amount, read at the moment of selection, with
                    // PlayerResourceSource.IAP.
                    MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(type, MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(type), PlayerResourceSource.IAP);
                });
            }
            
            open_sub_menu(menu);
        }
    }
 
    /// <summary>
    /// Fixed increments from 1 to 100,000,000, each added through add_resources so any popups that
    /// become pending are then shown.
    /// </summary>
    void on_resource_add(string player_resource_name, PlayerResourceType type)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_resource_add(player_resource_name, type);
        });
        {
            menu.insert_into_menu(" +1 " + player_resource_name, () =>
            {
                add_resources(type, 1);
            });
            menu.insert_into_menu(" +10 " + player_resource_name, () =>
            {
                add_resources(type, 10);
            });
            menu.insert_into_menu(" +100 " + player_resource_name, () =>
            {
                add_resources(type, 100);
            });
            menu.insert_into_menu(" +1,000 " + player_resource_name, () =>
            {
                add_resources(type, 1000);
            });
            menu.insert_into_menu(" +10,000 " + player_resource_name, () =>
            {
                add_resources(type, 10000);
            });
            menu.insert_into_menu(" +100,000 " + player_resource_name, () =>
            {
                add_resources(type, 100000);
            });
            menu.insert_into_menu(" +1,000,000 " + player_resource_name, () =>
            {
                add_resources(type, 1000000);
            });
            menu.insert_into_menu(" +100,000,000 " + player_resource_name, () =>
            {
                add_resources(type, 100000000);
            });

            if (type == PlayerResourceType.XP)
            {
                menu.insert_into_menu("Percent...", on_add_percent_xp);
            }

            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Each entry moves XP to a fraction of the way through the current level, using add_xp.
    /// </summary>
    void on_add_percent_xp()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_add_percent_xp);
        {
            // Simple XP Percent Increases
            menu.insert_into_menu(" +1% XP", () => {
                add_xp(0.01f);
            });
            menu.insert_into_menu(" +10% XP", () => {
                add_xp(0.1f);
            });
            
            // Special case, fulfills 100% without level up for presentation sake
            menu.insert_into_menu("Set to 99% XP", () =>
            {
                add_xp(0.99f);
            });
            menu.insert_into_menu("Set to 100% XP", () =>
            {
                add_xp(1.0f);
            });
            
            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Lists target levels above the current one. Picking one jumps XP to that level's total
    /// requirement.
    /// </summary>
    void on_set_player_level()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_set_player_level);
        {
            int starting_level = MonoBehaviourSingleton<Player>.Instance.Level + 1;

            // Set the ending level either to the level that unlocks the machine, or a page of levels away
            int ending_level = Mathf.Max(MonoBehaviourSingleton<Player>.Instance.Level + NUM_ITEMS - 1, MonoBehaviourSingleton<MachineManager>.Instance.get_machine(MachineType.StarryNile).UnlockLevel);
            ending_level = Mathf.Min(ending_level, MonoBehaviourSingleton<Player>.Instance.LevelCap);

            // Create the debug options for setting player level
            for (int i = starting_level; i <= ending_level; i++)
            {
                // The for-loop variable is shared by every iteration, so without this copy each
                // lambda would see its final value, ending_level + 1.
                int level = i;
                menu.insert_into_menu(i.ToString("N0"), () =>
                {
                    set_player_level(level);
                });
            }

            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Fixed decrements from 1 to 100,000, all with PlayerResourceSource.IAP.
    /// </summary>
    void on_resource_subtract(string player_resource_name, PlayerResourceType type)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_resource_subtract(player_resource_name, type);
        });
        {
            menu.insert_into_menu(" -1 " + player_resource_name, () =>
            {
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(type, 1, PlayerResourceSource.IAP);
            });
            menu.insert_into_menu(" -10 " + player_resource_name, () =>
            {
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(type, 10, PlayerResourceSource.IAP);
            });
            menu.insert_into_menu(" -100 " + player_resource_name, () =>
            {
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(type, 100, PlayerResourceSource.IAP);
            });
            menu.insert_into_menu(" -1,000 " + player_resource_name, () =>
            {
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(type, 1000, PlayerResourceSource.IAP);
            });
            menu.insert_into_menu(" -10,000 " + player_resource_name, () =>
            {
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(type, 10000, PlayerResourceSource.IAP);
            });
            menu.insert_into_menu(" -100,000 " + player_resource_name, () =>
            {
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(type, 100000, PlayerResourceSource.IAP);
            });
            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Refreshes every second so both timers count.
    /// </summary>
    void on_currency_limited_collection_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_currency_limited_collection_menu, 1.0f);
        {
            // Time Details
            menu.insert_into_menu("Time Left: " + StringDefinitions.build_timer(PlayerResourceCurrencyLimited.Instance.TimeRemaining));
            menu.insert_into_menu("Maturity Time: " + StringDefinitions.build_timer(PlayerResourceCurrencyLimited.Instance.MaturityTimeSpan));

            // Set Times Manually
            menu.insert_into_menu("5 Min Remaining", () => { });
            menu.insert_into_menu("1 Min Remaining", () => { });
            menu.insert_into_menu("30 sec Remaining", () => { });
            menu.insert_into_menu("10 sec Remaining", () => { });
            
            open_sub_menu(menu);
        }
    }
    
    void on_ui_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_ui_menu);
        {
            // The screen-specific submenus appear only while their screen is active. The show and
            // dismiss listeners back out of them when that changes.
            if (MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenPrizeLines>())
            {
                menu.insert_into_menu("Prize Lines ... ", on_prize_lines_menu);
            }
            if (MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenPrizeWheel>())
            {
                menu.insert_into_menu("Prize Wheel ... ", on_prize_wheel_menu);
            }
            // The test popups are offered only when no screen is active. The Gem Sale popup also
            // needs an active sale.
            if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
            {
                if (IAPHelper.IsSaleActive)
                    menu.insert_into_menu("Gem Sale", () => { show_popup<PopupSaleCurrencyPremium>(); });
                
                menu.insert_into_menu("Login Reward", () => { show_popup<PopupLoginReward>(); });
                menu.insert_into_menu("Level Up", () => { show_popup<PopupLevelUp>(); });
                menu.insert_into_menu("Machine Complete", () => { show_popup<PopupMachineComplete>(); });
                menu.insert_into_menu("Rate Us", () => { show_popup<PopupRateUs>(); });
            }
            menu.insert_into_menu("Complete All Tutorials", () => { });
            menu.insert_into_menu("Reset All Tutorials", () => { });
            menu.insert_into_menu("Change Debug Anchor", change_anchor);
            open_sub_menu(menu);
        }
    }

    // This is a very specific case of show popup that we only need for Debug.  Do not call it outside!
    private void show_popup<T>() where T : PopupBase
    {
        PopupBase popup = MonoBehaviourSingleton<PopupManager>.Instance.get<T>();
        if (popup != null)
        {
            popup.show();
            close_popup_list();
        }
    }

    void on_prize_lines_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_prize_lines_menu);
        {
            menu.insert_into_menu("Unveil Prizes", () => { });
            open_sub_menu(menu);
        }
    }

    void on_prize_wheel_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_prize_wheel_menu);
        {
            // Only reachable from the UI menu while ScreenPrizeWheel is active, so the screen is
            // expected to be present here.
            ScreenPrizeWheel screen = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>();
            // Shows the stored index together with that slot's type on the wheel.
            menu.insert_into_menu(string.Format("Index: {0} ({1})", m_prize_wheel_index, screen.get_slot_type(m_prize_wheel_index).ToString()));
            menu.insert_into_menu("Spin", () => { });
            menu.insert_into_menu("Spin Next", () => { });
            menu.insert_into_menu("Spin Previous", () => { });
            menu.insert_into_menu("Index++", () => 
            {
                change_prize_wheel_index(1);
            });
            menu.insert_into_menu("Index--", () =>
            {
                change_prize_wheel_index(-1);
            });
            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Steps the slot index by delta through MathHelperPC2.wrap with bounds 0 and NumSlots - 1,
    /// stores it and returns it.
    /// </summary>
    int change_prize_wheel_index(int delta)
    {
        m_prize_wheel_index = MathHelperPC2.wrap(m_prize_wheel_index + delta, 0, MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>().NumSlots - 1);
        return m_prize_wheel_index;
    }

    /// <summary>
    /// Read-only counters, formatted with thousands separators. Only the Grabs row leads somewhere,
    /// to a menu that raises the count.
    /// </summary>
    void on_statistics_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_statistics_menu);
        {
            menu.insert_into_menu("Claw Bonuses Activated: " + Statistics.NumClawBonusActivated.ToString("N0"));
            menu.insert_into_menu("Claw Bonuses Activated (Unique): " + Statistics.NumClawBonusUniqueActivated.ToString("N0"));
            menu.insert_into_menu("Claws Sold: " + Statistics.NumClawSold.ToString("N0"));
            menu.insert_into_menu("Claw Upgrades: " + Statistics.NumClawUpgrades.ToString("N0"));
            menu.insert_into_menu("Coin Collections: " + Statistics.NumCurrencyLimitedCollected.ToString("N0"));
            menu.insert_into_menu("Coins Acquired: " + Statistics.get_num_acquired(PlayerResourceType.CurrencyLimited).ToString("N0"));
            menu.insert_into_menu("Tickets Acquired: " + Statistics.get_num_acquired(PlayerResourceType.CurrencyPrimary).ToString("N0"));
            menu.insert_into_menu("Gems Acquired: " + Statistics.get_num_acquired(PlayerResourceType.CurrencyPremium).ToString("N0"));
            menu.insert_into_menu("Grabs: " + Statistics.NumGrabAttempts.ToString("N0"), () =>
            {
                on_grab_count_menu();
            });
            menu.insert_into_menu("Loot Aquired: " + Statistics.NumLootAquired.ToString("N0"));
            menu.insert_into_menu("Capsules Aquired: " + Statistics.NumLootCapsuleAquired.ToString("N0"));
            menu.insert_into_menu("Claws Aquired: " + Statistics.NumLootCapsuleClawAquired.ToString("N0"));
            menu.insert_into_menu("Prizes Aquired: " + Statistics.NumLootPrizeAquired.ToString("N0"));
            menu.insert_into_menu("Missions Completed: " + Statistics.NumMissionsCompleted.ToString("N0"));
            menu.insert_into_menu("Prize Lines Completed: " + MonoBehaviourSingleton<PrizeLineManager>.Instance.NumPrizeLinesMaxed.ToString("N0"));
            menu.insert_into_menu("Total Boost Time: " + StringDefinitions.build_timer(Statistics.TotalBoostTime));
            menu.insert_into_menu("Total Grabs Depleted Count: " + Statistics.TotalGrabsDepletedCount.ToString("N0"));
            open_sub_menu(menu);
        }
    }
    void on_grab_count_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_grab_count_menu, 1.0f);
        {
            menu.insert_into_menu("Grabs: " + Statistics.NumGrabAttempts.ToString());
            menu.insert_into_menu("+1 Grabs", () =>
            {
                Statistics.NumGrabAttempts++;
            });
            menu.insert_into_menu("+10 Grabs", () =>
            {
                Statistics.NumGrabAttempts += 10;
            });
            menu.insert_into_menu("+100 Grabs", () =>
            {
                Statistics.NumGrabAttempts += 100;
            });
            menu.insert_into_menu("+1000 Grabs", () =>
            {
                Statistics.NumGrabAttempts += 1000;
            });
            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Toggles for the info label. A label is colored when its provider is in m_info_functions,
    /// found through delegate equality.
    /// </summary>
    void on_info_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_info_menu);
        {
            menu.insert_into_menu("Clear Info", clear_info);
            menu.insert_into_menu((m_info_functions.Contains(get_grab_fail_rate_info) ? COLOR_ACTIVE : string.Empty) + "Grab Forced Failure Rate", toggle_grab_fail_rate_info);
            menu.insert_into_menu((m_info_functions.Contains(get_grab_attempts_info) ? COLOR_ACTIVE : string.Empty) + "Grab Attempts", toggle_grab_attempts_info);
            menu.insert_into_menu((m_info_functions.Contains(get_item_count_info) ? COLOR_ACTIVE : string.Empty) + "Items Count", toggle_item_count_info);
            menu.insert_into_menu((m_info_functions.Contains(get_date_time_info) ? COLOR_ACTIVE : string.Empty) + "DateTime", toggle_date_time_info);
            // The FPS toggle adds three providers, but only get_fps_info is checked for the
            // highlight.
            menu.insert_into_menu((m_info_functions.Contains(get_fps_info) ? COLOR_ACTIVE : string.Empty) + "FPS", toggle_fps_info);
            menu.insert_into_menu((m_info_functions.Contains(get_interstitial_placement_info) ? COLOR_ACTIVE : string.Empty) + "Interstitials", toggle_interstitial_info);
            open_sub_menu(menu);
        }
    }
    
    void on_plugins_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_plugins_menu);
        {
            menu.insert_into_menu("AdManager...", on_ad_manager_menu);
            menu.insert_into_menu("Facebook...", on_facebook_menu);
            menu.insert_into_menu("Google Play Games...", on_google_play_games_menu);
            menu.insert_into_menu("Leanplum...", on_leanplum_menu);
            menu.insert_into_menu("Tapjoy...", on_tapjoy_menu);
            menu.insert_into_menu("VideoAds...", on_video_ads_menu);
            open_sub_menu(menu);
        }
    }

    void on_ad_manager_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_ad_manager_menu, 1.0f);
        {
            if (ABVariables.INTERSTITIAL_AVAILABILITY.Value)
            {
                // Seconds of cooldown left, never below zero. Example: a 30 s cooldown with 12 s
                // since the last interstitial shows 18.0, and with 45 s it shows 0.0.
                float time_since_cd = Mathf.Max(0, MonoBehaviourSingleton<AdManager>.Instance.InterstitialCooldownSeconds - MonoBehaviourSingleton<AdManager>.Instance.SecondsSinceLastInterstitial);
                menu.insert_into_menu("Interstitial Cooldown: " + time_since_cd.ToString("0.0"));
                menu.insert_into_menu("Idle Interstitial: " + MonoBehaviourSingleton<AdManager>.Instance.IdleInterstitialTimeRemainingSeconds.ToString("0.0"));
                menu.insert_into_menu("Last Placement: " + MonoBehaviourSingleton<AdManager>.Instance.LastPlacementName);
                menu.insert_into_menu("Last Status: " + MonoBehaviourSingleton<AdManager>.Instance.LastStatus);

                menu.insert_into_menu("Skip Cooldown", () => { });

                menu.insert_into_menu("Request Interstitial", () => {
                    MonoBehaviourSingleton<AdManager>.Instance.request_interstitial(InterstitialPlacement.Debug);
                });
            }
            else
            {
                menu.insert_into_menu("Interstitials Not Available", () => {
                    
                });
            }
            menu.insert_into_menu("Force Show Interstitial", () => { });

            open_sub_menu(menu);
        }
    }
    void on_facebook_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_facebook_menu, 1.0f);
        {
            // Falls back to the text "Null" when no current user is set.
            string user_name = GCFacebookManager.Instance.CurrentUser != null ? GCFacebookManager.Instance.CurrentUser.Name : "Null";

            // Status
            menu.insert_into_menu("Initialized: " + GCFacebookManager.Instance.IsInitialized.ToString());
            if (GCFacebookManager.Instance.IsLoggedIn)
            {
                // Show Friends
                if (GCFacebookManager.Instance.FriendsLoaded)
                {
                    menu.insert_into_menu(string.Format("Friends ({0})...", GCFacebookManager.Instance.Friends.Count), () =>
                    {
                        on_friends_menu();
                    });
                }
                menu.insert_into_menu("App Invite", () =>
                { 
                    MonoBehaviourSingleton<SocialManager>.Instance.send_app_invite();
                });
                menu.insert_into_menu("User: " + user_name);
                menu.insert_into_menu("Logout", () => {
                    GCFacebookManager.Instance.logout();
                });
            }
            else
            {
                menu.insert_into_menu("Login", () => {
                    GCFacebookManager.Instance.login();
                });
            }
            
            open_sub_menu(menu);
        }
    }

    void on_friends_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_friends_menu, 1.0f);
        {
            foreach (GCFacebookFriend friend in GCFacebookManager.Instance.Friends)
            {
                menu.insert_into_menu(friend.Name);
            }
            
            open_sub_menu(menu);
        }
    }

    void on_google_play_games_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_google_play_games_menu);
        {
            if (GooglePlayGamesProxy.Instance.IsAuthenticated)
            {
                menu.insert_into_menu("Data Loaded Length: " + GooglePlayGamesProxy.Instance.DataLoadedLength.ToString("N0"));
                menu.insert_into_menu("Data Sent Length: " + GooglePlayGamesProxy.Instance.DataSentLength.ToString("N0"));
                menu.insert_into_menu("Select Game UI", () =>
                {
                    GooglePlayGamesProxy.Instance.show_select_saved_game_ui();
                });
                menu.insert_into_menu("Show Achievements UI", () =>
                {
                    Social.ShowAchievementsUI();
                });
            }
            // The label shows the flag as True or False, and selecting it flips the flag.
            menu.insert_into_menu("Toast Messages: " + GooglePlayGamesProxy.Instance.BroadcastLogEvents, () =>
            {
                GooglePlayGamesProxy.Instance.BroadcastLogEvents = !GooglePlayGamesProxy.Instance.BroadcastLogEvents;
            });

            open_sub_menu(menu);
        }
    }

    void on_leanplum_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_leanplum_menu);
        {
            menu.insert_into_menu("Log ABVariables as seen by game", () => {
                ABTestManager.debug_log_variable_values();
            });
            menu.insert_into_menu("Log ABVariables as JSON (raw Leanplum)",  () => {
                // Passes a 10000-character limit to ABTestManager.get_all_variables_as_json.
                log_all_variables_as_json(char_limit:10000);
            });
            
            open_sub_menu(menu);
        }
    }

    void log_all_variables_as_json(int char_limit)
    {
        List<string> json_lines = ABTestManager.get_all_variables_as_json(char_limit);
        foreach (string str in json_lines)
        {
        }
    }

    void on_tapjoy_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_tapjoy_menu);
        {
            open_sub_menu(menu);
        }
    }
    void on_video_ads_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_video_ads_menu);
        {
            menu.insert_into_menu("Show Video", () =>
            {
                AdSystem.show_incentivized("DefaultIncentivizedVideo");
            });
            open_sub_menu(menu);
        }
    }

    void on_system_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_system_menu);
        {
            menu.insert_into_menu("GCAutomation...", on_gc_automation_menu);
            menu.insert_into_menu("Login Rewards...", on_login_rewards_menu);
            menu.insert_into_menu("Mission...", on_mission_menu);
            menu.insert_into_menu("IAP...", on_iap_menu);
            menu.insert_into_menu("Info...", on_info_menu);
            menu.insert_into_menu("Save", () => { });
            menu.insert_into_menu("Delete Data & Quit", () =>
            {
                // Creates a new GameObject carrying a DebugDataWipe component; the wipe work
                // belongs to that component.
                GameObject go = new GameObject();
                go.AddComponent<DebugDataWipe>();
            });
            open_sub_menu(menu);
        }
    }
    
    void on_gc_automation_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_gc_automation_menu);
        {
            // Shows the Automation singleton's IsEnabled flag as True or False.
            menu.insert_into_menu("GCAutomation enabled: " + Singleton<Automation>.Instance.IsEnabled);
            menu.insert_into_menu("Log GCAutomation filepath", () => { });
            open_sub_menu(menu);
        }
    }
    
    void on_iap_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_iap_menu);
        {
            menu.insert_into_menu("Starter Pack...", on_starter_pack_menu);
            menu.insert_into_menu("Gem Sale...", on_sale_currency_premium_menu);
            open_sub_menu(menu);
        }
    }
    
    void on_sale_currency_premium_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_sale_currency_premium_menu, 1.0f);
        {
            if (IAPHelper.IsSaleActive)
            {
                menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(SaleCurrencyPremiumBase.TimeRemainingSeconds), () => { });
                
                menu.insert_into_menu("End in 5:00", () => { });
                menu.insert_into_menu("End in 1:00", () => { });
                menu.insert_into_menu("End now", () => { });
            }
            else
            {
                // Grabs left before the sale can activate, as the activation grab count minus
                // grabs made. It goes negative once more grabs have been made than required.
                menu.insert_into_menu("Grabs Remaining: " + (SaleCurrencyPremiumBase.SaleActivationGrabCount - Statistics.NumGrabAttempts).ToString());
                // Current premium currency against the sale's activation threshold read from
                // ABVariables.
                menu.insert_into_menu(string.Format("Gems Count: {0}/{1}", MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium), ABVariables.SALE_ACTIVATION_CURRENCY_PREMIUM.Value));
                menu.insert_into_menu("Apply Conditions", () => { });
            }

            menu.insert_into_menu("Process Sales", () => {
                IAPHelper.process_sales();
            });
            open_sub_menu(menu);
        }
    }

    void on_starter_pack_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_starter_pack_menu, 1.0f);
        {
            if (StarterPack.Instance.is_active())
            {
                DateTime end_time = StarterPack.Instance.End;
                menu.insert_into_menu("Ends at: " + end_time.ToShortDateString() + " " + end_time.ToLongTimeString());
                // Seconds from NetworkTime.ProjectedDate to the pack's end time, cast to float for
                // build_timer.
                menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer((float)(end_time - NetworkTime.ProjectedDate).TotalSeconds), () => { });
                
                menu.insert_into_menu("End in 5:00", () => { });
                menu.insert_into_menu("End in 1:00", () => { });
                menu.insert_into_menu("End now", () => { });
            }
            else
            {
                // Only the first matching reason is shown: a product already bought, then boost
                // capsules still locked, otherwise the grabs still required.
                if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedProductIAP)
                {
                    menu.insert_into_menu("Unavailable::HasPurchasedProductIAP");
                }
                else if (!MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Boost))
                {
                    menu.insert_into_menu("Waiting for Boost Capsules to Unlock");
                }
                else
                {
                    menu.insert_into_menu("Grabs Required: " + StarterPack.Instance.GrabsRequired);
                }

                menu.insert_into_menu("Start now", () => { });
            }

            open_sub_menu(menu);
        }
    }

    void on_mission_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_mission_menu);
        {
            menu.insert_into_menu("Slots...", () => {
                on_mission_slots_menu();
            });
            
            menu.insert_into_menu("Skip Linear Missions", () => { });

            menu.insert_into_menu("Reset Linear Missions", () => { });
            menu.insert_into_menu("Reset Repeatable Missions", () => { });

            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// One row per mission slot, prefixed with its index. Refreshes every second.
    /// </summary>
    void on_mission_slots_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_mission_slots_menu, 1.0f);
        {
            for (int i = 0; i < MonoBehaviourSingleton<MissionManager>.Instance.Slots.Count; i++)
            {
                string item_name = null;

                MissionSlot slot = MonoBehaviourSingleton<MissionManager>.Instance.Slots[i];
                Action function = () => {
                    on_mission_slot_menu(slot);
                };

                // Locked slots and slots with no mission get an action that does nothing. Picking
                // them only refreshes the list rather than opening a slot menu.
                if (!slot.IsUnlocked)
                {
                    item_name = "Locked Until " + slot.UnlockLevel.ToString();
                    function = () => { };
                }
                else if (slot.Mission == null)
                {
                    item_name = "NULL";
                    function = () => { };
                }
                else
                {
                    item_name = StringDefinitions.build_description(slot.Mission.Objective);
                }

                menu.insert_into_menu("[" + i.ToString() + "] " + item_name + "...", function);
            }

            open_sub_menu(menu);
        }
    }
    /// <summary>
    /// Details for one slot's mission, with skip and forced-generator options. Refreshes every
    /// second.
    /// </summary>
    void on_mission_slot_menu(MissionSlot slot)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_mission_slot_menu(slot);
        }, 1.0f);
        {
            // With no mission in the slot the method returns before open_sub_menu, so no menu
            // opens and the list stays as it was.
            if (slot.Mission == null)
            {
                return;
            }

            // Explain details about the current mission
            string type = "Linear";
            string id = slot.Mission.UniqueGeneratorID;
            // A mission made by the repeatable generator is labelled Repeatable. Its ID is taken
            // from the objective generator ID instead, which is also true of missions built by
            // start_mission.
            if (id == MonoBehaviourSingleton<MissionManager>.Instance.RepeatableMissionGenerator.UniqueGeneratorID)
            {
                string objective_id = slot.Mission.Objective.UniqueObjectiveGeneratorID;
                // Keeps the text after the last "::". Example: "Gen::Obj::Grab" gives "Grab". When
                // "::" is absent, LastIndexOf gives -1 and one leading character is removed.
                id = objective_id.Remove(0, objective_id.LastIndexOf("::") + 2);
                type = "Repeatable";
            }
            menu.insert_into_menu("Type: " + type);
            menu.insert_into_menu("ID: " + id);
            menu.insert_into_menu("Objective: " + StringDefinitions.build_description(slot.Mission.Objective));
            menu.insert_into_menu("Reward: " + StringDefinitions.build_description(slot.Mission.Reward));
                
            string progress = null;
            ObjectiveAcquisitionBase acquisition_objective = slot.Mission.Objective as ObjectiveAcquisitionBase;
            if (acquisition_objective == null)
            {
                // Progress is a fraction, so 0.25 is shown as 25.
                progress = string.Format("Progress: {0}%", slot.Mission.Objective.Progress * 100.0f);
            }
            else
            {
                // Acquisition objectives also show their counts. Example: 3 of 12 with Progress
                // 0.25 reads "Progress: 3/12 (25%)".
                progress = string.Format("Progress: {0}/{1} ({2}%)", acquisition_objective.CurrentAcquisition, acquisition_objective.RequiredAcquisition, slot.Mission.Objective.Progress * 100.0f);
            }
            menu.insert_into_menu(progress);

            // Allow skipping until objective is complete
            if (slot.Mission.Objective.Progress != 1.0f)
            {
                menu.insert_into_menu("Skip", () => {
                    slot.Mission.Objective.skip(true);
                    // Shows any popups the skip left pending.
                    MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
                });
            }

            // For repeatable missions, allow forcing generator
            menu.insert_into_menu("Force Specific Objective/Reward...", () => {
                on_repeatable_mission_generator_objectives_menu(slot);
            });

            open_sub_menu(menu);
        }
    }

    void on_repeatable_mission_generator_objectives_menu(MissionSlot slot)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_repeatable_mission_generator_objectives_menu(slot);
        });
        {
            // Active objective generators open the reward list. Inactive ones are listed with a
            // color tag and no action, so they cannot be chosen.
            for (int i = 0; i < MonoBehaviourSingleton<MissionManager>.Instance.RepeatableMissionGenerator.ObjectiveGenerators.Count; i++)
            {
                ObjectiveGeneratorBase objective_generator = MonoBehaviourSingleton<MissionManager>.Instance.RepeatableMissionGenerator.ObjectiveGenerators[i];
                // Same suffix rule as the slot menu: the text after the last "::" of the UniqueID.
                string id = objective_generator.UniqueID.Substring(objective_generator.UniqueID.LastIndexOf("::") + 2);
                if (objective_generator.IsGeneratorActive)
                {
                    menu.insert_into_menu(id, () => {
                        // Makes the reward list start from its first page.
                        m_function_index = 0;
                        on_mission_generator_rewards_menu(slot, objective_generator);
                    });
                }
                else
                {
                    menu.insert_into_menu("[333333]" + id);
                }
            }
            open_sub_menu(menu);
        }
    }

    void on_mission_generator_rewards_menu(MissionSlot slot, ObjectiveGeneratorBase objective_generator)
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(() =>
        {
            on_mission_generator_rewards_menu(slot, objective_generator);
        });
        {
            for (int i = 0; i < MonoBehaviourSingleton<MissionManager>.Instance.RepeatableMissionGenerator.RewardGenerators.Count; i++)
            {
                RewardGeneratorBase reward_generator = MonoBehaviourSingleton<MissionManager>.Instance.RepeatableMissionGenerator.RewardGenerators[i];
                string id = reward_generator.UniqueID.Substring(reward_generator.UniqueID.LastIndexOf("::") + 2);
                menu.insert_into_menu(id, () =>
                {
                    // Backs out three levels, from the rewards menu past objectives and slot to
                    // the slot list, where the new mission shows.
                    start_mission(slot, objective_generator, reward_generator, 3);
                });
            }
            open_sub_menu(menu);
        }
    }

    void on_login_rewards_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_login_rewards_menu);
        {
            menu.insert_into_menu("CheckInDate: " + MonoBehaviourSingleton<LoginRewardManager>.Instance.LastCheckInDate.ToString());
            menu.insert_into_menu("Slots...", () => {
                on_login_rewards_slot_menu();
            });
            menu.insert_into_menu("Activate Next Reward", () => { });
            menu.insert_into_menu("Reset Slots", () =>
            {
                MonoBehaviourSingleton<LoginRewardManager>.Instance.reset_slots();
            });
            menu.insert_into_menu("Reset System", () => { });
            open_sub_menu(menu);
        }
    }

    void on_login_rewards_slot_menu()
    {
        // Create and plug in 
        FunctionMenu menu = new FunctionMenu(on_login_rewards_slot_menu);
        {
            // One row per login reward slot. Completion is checked first, then a missing reward,
            // then the reward's description.
            for (int i = 0; i < MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots.Count; i++)
            {
                LoginRewardSlot slot = MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots[i];
                string description = null;
                if (slot.IsComplete)
                {
                    description = "Complete";
                }
                else if (slot.Reward == null)
                {
                    description = "Null";
                }
                else
                {
                    description = StringDefinitions.build_description((RewardBase)slot.Reward);
                }
                menu.insert_into_menu("Slots(" + i.ToString("00") + ") " + description);
            }
            open_sub_menu(menu);
        }
    }

    /// <summary>
    /// Spawns the loot, then updates the count shown in the open loot menu.
    /// </summary>
    void spawn_loot(LootBase loot)
    {
        MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(loot, SpawnSource.Normal, true);
        update_specific_loot_text(loot);
    }

    void collect_loot(LootBase loot)
    {
        update_specific_loot_text(loot);
    }

    /// <summary>
    /// Used by the click-repeat loot menu. With one or no objects left in the world the menu is
    /// rebuilt, because the greyed Collect label may need to change. With more than one, only the
    /// count row's text is rewritten, leaving the list and its repeaters in place.
    /// </summary>
    void update_specific_loot_text(LootBase loot)
    {
        int num_in_world = MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.FindAll(x => x.LootReference.UniqueID == loot.UniqueID).Count;
        if (num_in_world <= 1)
        {
            refresh_menu();
            return;
        }

        // Finds the first label that contains the loot's DisplayName, which is the count row,
        // since it is inserted before the Spawn and Collect rows.
        UILabel label = Array.Find(m_popup_list.DropDownList.GetComponentsInChildren<UILabel>(), x => x.text.Contains(loot.DisplayName));
        if (label != null)
        {
            label.text = loot.DisplayName + ": " + num_in_world.ToString("N0");
        }
    }

    /// <summary>
    /// Adds an amount of a resource with PlayerResourceSource.IAP, then shows the popups that
    /// became pending, such as those triggered by the gain.
    /// </summary>
    void add_resources(PlayerResourceType type, int delta)
    {
        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(type, delta, PlayerResourceSource.IAP);

        MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
    }

    /// <summary>
    /// Aims total XP at a point inside the current level. Example: level 4 needs 1000 total and
    /// level 5 needs 1500, so 0.1 targets 1000 + ceil(500 × 0.1) = 1050. With 1200 XP held, the
    /// delta is -150, and add_amount receives that negative value as it is.
    /// </summary>
    void add_xp(float percentage_of_level_progress)
    {
        // Need an XP delta that will put the player precisely the given percentage into their next level
        int total_xp_at_level = MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(MonoBehaviourSingleton<Player>.Instance.Level);
        int total_xp_at_level_next = MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(MonoBehaviourSingleton<Player>.Instance.Level + 1);
        int total_xp_requirement_to_achieve = total_xp_at_level + Mathf.CeilToInt((total_xp_at_level_next - total_xp_at_level) * percentage_of_level_progress);
        int xp_delta = total_xp_requirement_to_achieve - MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP);
        
        add_resources(PlayerResourceType.XP, xp_delta);
    }

    void set_player_level(int level)
    {
        // Close menu list
        close_popup_list();

        // Reset the function index to front of popup list, so returning to Player Level menu doesn't crash
        m_function_index = 0;

        // Calculate total XP required to reach level
        int xp_delta = MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(level) - MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP);
        // The delta is the target level's total requirement minus current XP. Example: 5000
        // required with 3200 held adds 1800.
        add_resources(PlayerResourceType.XP, xp_delta);
    }

    void start_mission(MissionSlot slot, ObjectiveGeneratorBase objective_generator, RewardGeneratorBase reward_generator, int menu_step_outs)
    {
        // The mission is tagged with the repeatable generator's ID, which is why the slot menu
        // then reports it as Repeatable. The reward generator is called with 1.0f.
        slot.Mission = new Mission(objective_generator.generate(), reward_generator.generate(1.0f), MonoBehaviourSingleton<MissionManager>.Instance.RepeatableMissionGenerator.UniqueGeneratorID, new MissionAssistance(new MissionAssistanceData()));

        // Go back a number of steps
        for (int i = 0; i < menu_step_outs; i++)
        {
            go_back_a_menu();
        }
    }

    /// <summary>
    /// Flips the fail-rate line on or off. The toggles for item count, grab attempts and date
    /// follow the same Contains, then add or remove, pattern.
    /// </summary>
    void toggle_grab_fail_rate_info()
    {
        if (m_info_functions.Contains(get_grab_fail_rate_info))
        {
            remove_info_tracking(get_grab_fail_rate_info);
        }
        else
        {
            add_info_tracking(get_grab_fail_rate_info);
        }
    }

    string get_grab_fail_rate_info()
    {
        // With no current claw the line reads "No Claw" instead of a rate.
        if (ClawManager.Current == null)
        {
            return "No Claw";
        }
        else
        {
            return "Grab Fail Rate: " + ClawManager.Current.GrabFailRate;
        }
    }

    /// <summary>
    /// FPS uses the counter component as its on/off state. Enabling adds a new FPSCounter and three
    /// lines, and disabling removes the lines and destroys the component. Unity's null check
    /// reports a destroyed component as null, so the next toggle adds a fresh one.
    /// </summary>
    void toggle_fps_info()
    {
        if (m_fps_counter == null)
        {
            m_fps_counter = gameObject.AddComponent<FPSCounter>();
            add_info_tracking(get_fps_info);
            add_info_tracking(get_average_fps_info);
            add_info_tracking(get_lowest_fps_info);
        }
        else
        {
            remove_info_tracking(get_fps_info);
            remove_info_tracking(get_average_fps_info);
            remove_info_tracking(get_lowest_fps_info);
            Destroy(m_fps_counter);
        }
    }

    string get_fps_info()
    {
        return "Fps: " + m_fps_counter.FPS.ToString("f2");
    }

    string get_average_fps_info()
    {
        return "Avg: " + m_fps_counter.AverageFPS.ToString("f2");
    }

    string get_lowest_fps_info()
    {
        // float.MaxValue marks that no lowest reading has been recorded yet.
        if (m_fps_counter.LowestFPS == float.MaxValue)
        {
            return "Low: Waiting";
        }
        else
        { 
            return "Low: " + m_fps_counter.LowestFPS.ToString("f2");
        }
    }

    void toggle_item_count_info()
    {
        if (m_info_functions.Contains(get_item_count_info))
        {
            remove_info_tracking(get_item_count_info);
        }
        else
        {
            add_info_tracking(get_item_count_info);
        }
    }
    string get_item_count_info()
    {
        return "Items: " + MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.Count;
    }

    void toggle_grab_attempts_info()
    {
        if (m_info_functions.Contains(get_grab_attempts_info))
        {
            remove_info_tracking(get_grab_attempts_info);
        }
        else
        {
            add_info_tracking(get_grab_attempts_info);
        }
    }

    string get_grab_attempts_info()
    {
        return "Grab Attempts: " + Statistics.NumGrabAttempts;
    }

    void toggle_date_time_info()
    {
        if (m_info_functions.Contains(get_date_time_info))
        {
            remove_info_tracking(get_date_time_info);
        }
        else
        {
            add_info_tracking(get_date_time_info);
        }
    }

    string get_date_time_info()
    {
        return string.Format("Last Confirmed Date:\n{0} {1}", NetworkTime.ProjectedDate.ToShortDateString(), NetworkTime.ProjectedDate.ToLongTimeString());
    }

    /// <summary>
    /// Placement and status are added and removed together, but only the placement provider is
    /// checked as the state.
    /// </summary>
    void toggle_interstitial_info()
    {
        if (m_info_functions.Contains(get_interstitial_placement_info))
        {
            remove_info_tracking(get_interstitial_placement_info);
            remove_info_tracking(get_interstitial_status_info);
        }
        else
        {
            add_info_tracking(get_interstitial_placement_info);
            add_info_tracking(get_interstitial_status_info);
        }
    }

    string get_interstitial_placement_info()
    {
        return "Last Placement: " + MonoBehaviourSingleton<AdManager>.Instance.LastPlacementName;
    }

    string get_interstitial_status_info()
    {
        return "Last Status: " + MonoBehaviourSingleton<AdManager>.Instance.LastStatus;
    }

    /// <summary>
    /// Swaps the widget between the bottom-left and bottom-right corners and saves the new side.
    /// </summary>
    void change_anchor()
    {
        // The secondary anchor takes the old primary side, so after the toggle the two always sit
        // on opposite corners, as init also arranges.
        m_anchor_secondary.side = m_anchor_primary.side;
        // Toggle anchor to corner of screen
        if (m_anchor_primary.side == UIAnchor.Side.BottomLeft)
        {
            m_anchor_primary.side = UIAnchor.Side.BottomRight;
        }
        else
        {
            m_anchor_primary.side = UIAnchor.Side.BottomLeft;
        }

        // Move UIList
        m_popup_list.Close();
        m_popup_list.transform.localPosition = new Vector3(-m_popup_list.transform.localPosition.x, m_popup_list.transform.localPosition.y, 0.0f);

        // Move Info
        reposition_info();

        // Track changes so as a QA utility it's saved between quits
        SaveSystem.set_enum(ANCHOR_SAVE_KEY, m_anchor_primary.side);
    }

    /// Anchors in NGUI must be done carefully, side effects occur even in the inspector unless false to true conditions are changed
    void reposition_info()
    {
        // When the secondary anchor is BottomRight, the label shifts left by the background's
        // width plus its x offset, keeping it on screen. Otherwise it sits at x = 0. Update calls
        // this each frame while lines are shown, so the background's width is read fresh each
        // time.
        m_label_info.transform.localPosition = new Vector3(m_anchor_secondary.side == UIAnchor.Side.BottomRight ? -m_background_info.width - m_background_info.transform.localPosition.x : 0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// Hides the arrows and closes the list. The work goes through GameHelper.wait_to_call with a
    /// zero delay rather than running inline, because on_menu_item_selected refreshes, and so
    /// reopens the list, right after the action that called this returns.
    /// </summary>
    void close_popup_list()
    {
        // Close list
        GameHelper.wait_to_call(this, () =>
        {
            NGUITools.SetActive(m_button_up, false);
            NGUITools.SetActive(m_button_down, false);
            m_popup_list.Close();
        }, 0.0f, false);
    }

    /// Sets the items in the ui list 
    void set_current_menu(FunctionMenu menu)
    {
        m_current_menu = menu;
        
        // Append go back option, unless this is the main menu
        if (!m_current_menu.FunctionDictionary.ContainsKey(BACK_SELECTION) && menu.Populate != new Action(create_main_menu))
            m_current_menu.insert_into_menu(BACK_SELECTION, go_back_a_menu);

        // Set the items
        m_popup_list.items = new List<string>();
        
        // Add items
        List<string> keys = new List<string>(m_current_menu.FunctionDictionary.Keys);
        // Copies at most NUM_ITEMS labels, starting at the shared page offset. Example: 15 keys at
        // offset 4 copies keys 4 to 14.
        for (int i = m_function_index; i < keys.Count && m_popup_list.items.Count < NUM_ITEMS; ++i)
        {
            m_popup_list.items.Add(keys[i]);
        }
    }

    void refresh_buttons()
    {
        // Hide Skip when tutorial 0 not complete
        NGUITools.SetActive(m_button_skip, !MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenMachine00>());

        // If we're entirely closed then skip this...
        if (!m_popup_list.isOpen)
        {
            NGUITools.SetActive(m_button_up, false);
            NGUITools.SetActive(m_button_down, false);
            
            return;
        }

        // When there are more items in our open list, allow arrows to shift
        NGUITools.SetActive(m_button_up, m_function_index > 0);
        // Down shows only when labels remain past this page. Example: 15 keys at offset 0 gives 15
        // > 11, so it shows. At offset 4, 15 > 15 is false, so it hides.
        NGUITools.SetActive(m_button_down, m_current_menu.FunctionDictionary.Keys.Count > m_function_index + NUM_ITEMS);

        // May take multiple frames to refresh, this will properly position them relevant to UIList
        Vector3 offset = new Vector3((m_anchor_primary.side == UIAnchor.Side.BottomLeft ? m_popup_list.background_width : 0.0f) - BUTTON_PADDING, 0.0f, 0.0f);
        // The arrows line up with the first and last visible labels, then get the offset in local
        // space.
        m_button_up.transform.position = m_popup_list.get_label_position(0);
        m_button_down.transform.position = m_popup_list.get_label_position(m_popup_list.items.Count - 1);
        m_button_up.transform.localPosition += offset;
        m_button_down.transform.localPosition += offset;

        // Flip 
        UISprite sprite_up = m_button_up.GetComponent<UISprite>();
        UISprite sprite_down = m_button_down.GetComponent<UISprite>();
        
        // The sprites' pivot follows the corner, so the arrows grow away from the screen edge.
        UIWidget.Pivot pivot = m_anchor_primary.side == UIAnchor.Side.BottomLeft ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.TopRight;
        sprite_down.pivot = pivot;
        sprite_up.pivot = pivot;
	}

    /// <summary>
    /// Shows a menu in the list. Rebuilding a menu through its Populate lands here too, which is
    /// why the push below is guarded.
    /// </summary>
    void open_sub_menu(FunctionMenu menu, bool add_to_stack = true)
    {
        // Close it either way so the list updates next open
        m_popup_list.Close();

        // Don't push the same menu twice in a row
        if (m_menu_stack.Count > 0 && m_menu_stack.Peek().Name == menu.Name)
            add_to_stack = false;
        
        if (add_to_stack)
        {
            m_menu_stack.Push(menu);
            m_function_index = 0;
        }

        set_current_menu(menu);

        // Opens the popup with the freshly set items, and the arrows are then placed against the
        // new labels.
        m_popup_list.OnClick();
        refresh_buttons();

        // Setup repeaters
        if (menu.CanClickRepeat && m_popup_list.DropDownList != null)
        {
            // Each row of the dropdown gets a repeater that resends OnPress while it is held,
            // using the configured rate and delay.
            foreach (Transform child in m_popup_list.DropDownList.transform)
            {
                OnClickRepeater repeater = child.gameObject.AddComponent<OnClickRepeater>();
                repeater.Message = "OnPress";
                repeater.ClickRate = m_repeater_click_rate;
                repeater.Delay = m_repeater_delay;
            }
        }
    }

    /// <summary>
    /// Rebuilds the current menu by calling its Populate, which constructs a fresh FunctionMenu and
    /// opens it, and records the time for Update's auto-refresh.
    /// </summary>
    void refresh_menu()
    { 
        // Don't refresh when we don't have a menu
        if (m_current_menu == null)
            return;

        m_current_menu.Populate();
        m_last_refresh_time = Time.time;
    }

    /// Once a button is selected from a sub menu, we need exit back to that menu
    void go_back_a_menu()
    {
        m_function_index = 0;
        if (m_menu_stack.Count > 1) 
        {
            m_menu_stack.Pop();
            open_sub_menu(m_menu_stack.Peek(), false);
        }
        else
        {
            m_popup_list.Close();
        }
    }

    /// <summary>
    /// Adds a line provider. The first one also shows the info label. Later duplicates are ignored,
    /// and when the list is empty a duplicate cannot exist.
    /// </summary>
    void add_info_tracking(Func<string> info_func)
    {
        // Show background if this is the first one
        if (m_info_functions.Count == 0)
        {
            NGUITools.SetActive(m_label_info, true);
        }
        else if (m_info_functions.Contains(info_func))
        {
            // Otherwise stop doubling up
            return;
        }

        m_info_functions.Add(info_func);
    }

    void remove_info_tracking(Func<string> info_func)
    {
        // Removing the last provider hides the label again.
        m_info_functions.Remove(info_func);
        if (m_info_functions.Count == 0)
        {
            NGUITools.SetActive(m_label_info, false);
        }
    }

    /// <summary>
    /// Drops every provider and hides the label. An FPSCounter component, if present, stays on the
    /// object.
    /// </summary>
    void clear_info()
    {
        m_info_functions.Clear();
        NGUITools.SetActive(m_label_info, false);
    }
    #endregion

    #region Events
    /// <summary>
    /// The panel hides during machine setup, on prize-line completion, on a prize-wheel spin and
    /// when a tutorial other than TutorialScreenMachine00 shows. show_if_available decides when it
    /// comes back.
    /// </summary>
    void on_machine_setup_start_listener(Machine machine)
    {
        NGUITools.SetActive(m_panel, false);
    }

    void on_machine_setup_complete_listener(Machine machine)
    {
        show_if_available();
    }

    void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
    {
        NGUITools.SetActive(m_panel, false);
    }

    /// <summary>
    /// When a screen appears while the list is open, the menus that no longer apply are backed out
    /// of, then the current menu is rebuilt.
    /// </summary>
    void on_screen_show_listener(ScreenBase screen)
    {
        if (!m_popup_list.isOpen)
        {
            return;
        }

        // World menus are not available while screens are shown
        while (m_menu_stack.FirstOrDefault(x => x.Name == "on_world_menu") != null)
        {
            go_back_a_menu();
        }

        // The prize-lines and prize-wheel menus are kept only when the screen being shown is their
        // own.
        if (!(screen is ScreenPrizeLines))
        {
            while (m_menu_stack.FirstOrDefault(x => x.Name == "on_prize_lines_menu") != null)
            {
                go_back_a_menu();
            }
        }

        if (!(screen is ScreenPrizeWheel))
        {
            while (m_menu_stack.FirstOrDefault(x => x.Name == "on_prize_wheel_menu") != null)
            {
                go_back_a_menu();
            }
        }

        refresh_menu();
    }

    /// <summary>
    /// On dismissal, only the menu tied to the dismissed screen is backed out of.
    /// </summary>
    void on_screen_dismiss_listener(ScreenBase screen)
    {
        if (!m_popup_list.isOpen)
        {
            return;
        }

        if (screen is ScreenPrizeLines)
        {
            while (m_menu_stack.FirstOrDefault(x => x.Name == "on_prize_lines_menu") != null)
            {
                go_back_a_menu();
            }
        }

        if (screen is ScreenPrizeWheel)
        {
            while (m_menu_stack.FirstOrDefault(x => x.Name == "on_prize_wheel_menu") != null)
            {
                go_back_a_menu();
            }
        }

        refresh_menu();
    }

    void on_prize_wheel_spin_listener(LootBase loot, bool free_spin)
    {
        NGUITools.SetActive(m_panel, false);
    }

    void on_prize_wheel_complete_listener()
    {
        show_if_available();
    }

    void on_toast_dismiss_tweens_finished_listener(ToastBase toast)
    {
        show_if_available();
    }

    /// TutorialScreen0 is an important tutorial and won't hide screens to give the debug menu back to the designer
    void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        // Dismissing TutorialScreenMachine00 leaves the panel as it is. Any other dismissal goes
        // through show_if_available.
        if ((object)tutorial is TutorialScreenMachine00)
        {
            // Special case, leave the widget as it is
            return;
        }

        show_if_available();
    }

    // Not every tutorial should completely hide the debug widget...
    void on_tutorial_show_listener(TutorialBase tutorial)
    {
        // TutorialScreenMachine00 shows the panel, and every other tutorial hides it.
        if ((object)tutorial is TutorialScreenMachine00)
        {
            // Special case, show debug widget
            NGUITools.SetActive(m_panel, true);
        }
        else
        {
            NGUITools.SetActive(m_panel, false);
        }
    }

    /// <summary>
    /// Each UICamera screen resize is routed to toggle_game_object.
    /// </summary>
    void on_screen_resize_listener()
    {
        toggle_game_object();
    }

    // Correctly handling this after resize operations
    void toggle_game_object()
    {
        // Runs only when the object is active, so a resize never makes a hidden widget visible.
        // The open list is rebuilt after the off/on cycle.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            if (m_popup_list.isOpen)
            {
                refresh_menu();
            }
        }
    }

    /// <summary>
    /// Updates the buttons in every case. The panel is only shown again when no tutorial is active
    /// and TutorialToastPrizeLine01 is complete.
    /// </summary>
    void show_if_available()
    {
        // Multiple reasons to refresh debug panel value
        refresh_buttons();

        // Should not unhide when another tutorial etc is available
        if (MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() || !MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialToastPrizeLine01>())
        {
            return;
        }

        NGUITools.SetActive(m_panel, true);

        // When us or another setting causes the value to change, handle this
        if (m_popup_list.isOpen)
        {
            refresh_menu();
        }
    }
    #endregion

    #region Set Up
    /// <summary>
    /// Per frame: compose the info lines, then, only while the list is open, page with the scroll
    /// wheel or auto-refresh.
    /// </summary>
    void Update()
    {
        // Track multiple functions
        if (m_label_info.gameObject.activeSelf && m_info_functions.Count > 0)
        {
            // Lines are joined with "\n" in provider order. Example: with FPS on, this gives "Fps:
            // 59.90\nAvg: 58.12\nLow: Waiting".
            string composite = m_info_functions[0]();
            for (int i = 1; i < m_info_functions.Count; i++)
            {
                composite += "\n" + m_info_functions[i]();
            }
            m_label_info.text = composite;

            reposition_info();
        }

        // Allow up and down scrollwheel to flip the list options
        if (!m_popup_list.isOpen)
        {
            return;
        }

        float scroll_wheel = Input.GetAxis("Mouse ScrollWheel");
        // Scrolling up goes to the previous page and down to the next one. Both calls stop at the
        // ends through the arrows' active state.
        if (scroll_wheel > 0.0f)
        {
            on_up_click();
        }
        else if (scroll_wheel < 0.0f)
        {
            on_down_click();
        }
        else if (m_current_menu.AutoRefreshInterval > 0.0f && Time.time - m_last_refresh_time >= m_current_menu.AutoRefreshInterval)
        {
            refresh_menu();
        }
    }
    #endregion

    /// <summary>
    /// A menu is a set of label-to-action entries, plus the delegate that rebuilds it and its
    /// refresh and repeat options.
    /// </summary>
    private class FunctionMenu
    {
        #region Properties
        /// <summary>
        /// Labels are shown in the dictionary's enumeration order. Each label is both the text on
        /// screen and the lookup key for selection, so labels within one menu must be unique.
        /// </summary>
        public Dictionary<string, Action> FunctionDictionary { get; private set; }
        /// <summary>
        /// Called by refresh_menu to rebuild this menu from current state. Each Populate constructs
        /// a new FunctionMenu and opens it.
        /// </summary>
        public Action Populate { get; private set; }
        /// <summary>
        /// In seconds. Zero turns auto-refresh off, and menus that show timers use 1.
        /// </summary>
        public float AutoRefreshInterval { get; private set; }
        /// <summary>
        /// Taken from the Populate method's name. open_sub_menu compares it to avoid pushing the
        /// same menu twice, and the screen listeners search the stack for it by string.
        /// </summary>
        public string Name { get; private set; }
        public bool CanClickRepeat { get; private set; }
        #endregion

        #region Methods
        public FunctionMenu(Action populate, float auto_refresh_interval = 0.0f, bool can_click_repeat = false)
        {
            Populate = populate;
            FunctionDictionary = new Dictionary<string, Action>();
            AutoRefreshInterval = auto_refresh_interval;
            CanClickRepeat = can_click_repeat;
            Name = populate.Method.Name;
        }

        /// <summary>
        /// Adds a label with an action that does nothing, for rows that only show information.
        /// Because the action is not null, picking the row still plays the sound and refreshes.
        /// </summary>
        public void insert_into_menu(string item_name)
        {
            insert_into_menu(item_name, no_op);
        }

        /// <summary>
        /// Null actions and labels already present are ignored, so the first entry with a given
        /// label wins.
        /// </summary>
        public void insert_into_menu(string item_name, Action action_to_execute)
        {
            // When we don't have an action for a button, we need to block progression
            if (action_to_execute == null)
            {
                return;
            }

            // Already inserted, can occur unnaturally
            if (FunctionDictionary.ContainsKey(item_name))
            {
                return;
            }

            FunctionDictionary.Add(item_name, action_to_execute);
        }

        private void no_op()
        { }
        #endregion
    }
}
