// The two scenes as the Unity editor saved them (the input of a run): the loading scene, and the main scene with
// its managers, UI roots, prefab references, resource records and a small sample of content. Every root is built
// inactive and filled before it wakes, as Unity deserializes a whole scene before Awake; prefabs are built as assets
// and registered with Resources. Fields the sample leaves unset get Resources.FillBlank's blank values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using static Program;

/// <summary>
/// Builds both scenes from code. Two static lists carry state between the helpers: s_roots, which
/// root fills and activate consumes, and s_paths, whose positions become the ids that res hands out
/// and that ResourceRecords lists at the end of build_main.
/// </summary>
static class MainScene
{
    public const string LOADING = "LoadingScene";
    /// <summary>
    /// MAIN is also the scene the loading scene is pointed at, through LoadingSceneLogic's
    /// m_scene_name.
    /// </summary>
    public const string MAIN = "MainScene";
    /// <summary>
    /// A path relative to some ancestor of the program's base directory; register climbs upward
    /// until it finds a directory that contains it.
    /// </summary>
    const string AD_PROFILES = "001_Mine/src/Scripts/Monetization/Resources/AdProfiles";

    /// <summary>
    /// Roots of the scene being built. Each scene builder resets the list, so activate only touches
    /// that scene's objects.
    /// </summary>
    static List<GameObject> s_roots;
    /// <summary>
    /// Resource paths in the order res was called, so position i holds the path whose id is i + 1.
    /// Only build_main resets and fills this list, and build_loading calls no res.
    /// </summary>
    static List<string> s_paths;

    /// <summary>
    /// Hands each scene builder to Application under its name, then registers every JSON ad profile
    /// it can find so the ad system can read them from Resources.
    /// </summary>
    public static void register()
    {
        Application.RegisterScene(LOADING, build_loading);
        Application.RegisterScene(MAIN, build_main);
        // the game's Resources folder with the ad mediation profile, which the player build carries
        string dir = AppContext.BaseDirectory;
        // Climbs one directory per step. TrimEnd drops a trailing separator first:
        // GetDirectoryName of "/x/bin/" returns "/x/bin", which would loop on the same directory,
        // while for "/x/bin" it returns "/x".
        while (dir != null && !Directory.Exists(Path.Combine(dir, AD_PROFILES)))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }
        // When no ancestor holds the folder, dir ends as null and an empty array skips the loop,
        // so no profile is registered and the scene still builds.
        foreach (string file in dir == null ? new string[0] : Directory.GetFiles(Path.Combine(dir, AD_PROFILES), "*.json"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            // The key is the file name without its extension, so a file p.json is found as
            // AdProfiles/p. The TextAsset carries the same name.
            Resources.Register("AdProfiles/" + name, new TextAsset(File.ReadAllText(file)) { name = name });
        }
    }

    /// <summary>
    /// The loading scene is a single UI root whose LoadingSceneLogic shows a hints label and is
    /// pointed at MAIN.
    /// </summary>
    static void build_loading()
    {
        // A fresh list, so roots of a scene built earlier are not filled or activated a second
        // time.
        s_roots = new List<GameObject>();
        GameObject ui = ui_root("UI Root");
        // add takes the component's fields as alternating names and values. The hints label is
        // created on the fly under the UI root, and the delay and the three timeouts are plain
        // numbers handed through.
        add<LoadingSceneLogic>(ui, "m_scene_name", MAIN, "m_label_hints", label(ui, "Hints"), "m_change_delay", 3,
            "m_advertiser_id_timeout", 2, "m_leanplum_start_timeout", 2, "m_leanplum_download_timeout", 2);
        // Only after every field is set are the roots filled and switched on.
        activate();
    }

    /// <summary>
    /// Builds the main scene in a fixed order: camera and UI managers, then the UI and world
    /// prefabs, then the content managers and the world, and last the ResourceRecords that list
    /// every path res handed out during the build.
    /// </summary>
    static void build_main()
    {
        s_roots = new List<GameObject>();
        // Reset here so ids start again at 1 and the ResourceRecords built at the end list exactly
        // this build's paths.
        s_paths = new List<string>();

        GameObject camera = root("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks up.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // the game's script execution order starts TutorialManager before Main
        GameObject ui = ui_root("UI Root");
        add<TutorialManager>(ui, "m_tutorials_root", child(ui, "Tutorials").transform, "m_light_intensity_rate", 1,
            "m_light_intensity_max", 1, "m_default_target_duration", 2);
        // Main and the next managers each get their own root; activate switches roots on in the
        // order they were made, so these come after the UI root.
        add<Main>(root("Main"));
        add<ResourceManager>(root("ResourceManager"));
        add<InputHandler>(root("InputHandler"));

        GameObject loading = child(ui, "Loading");
        // The loading overlay is a UI child that UIManager receives both as an object and through
        // its label.
        add<UIManager>(ui, "m_hud_root", child(ui, "HUD").transform, "m_loading", loading, "m_loading_label", label(loading, "Label"));
        add<ScreenManager>(ui, "m_screens_root", child(ui, "Screens").transform);
        GameObject fade = child(ui, "FadeBackground");
        // Show and dismiss get two separate TweenAlpha components on the same FadeBackground
        // object rather than one shared tween.
        add<PopupManager>(ui, "m_popups_root", child(ui, "Popups").transform, "m_web_redirect_timeout", 10,
            "m_tween_fade_background_show", fade.AddComponent<TweenAlpha>(), "m_tween_fade_background_dismiss", fade.AddComponent<TweenAlpha>());
        GameObject flyoffs = child(ui, "Flyoffs");
        // The three flyoff panels are children of one Flyoffs object, one each for popups, screens
        // and the world; the counts and delay are plain numbers for FlyoffManager.
        add<FlyoffManager>(ui, "m_panel_transform_popups", child(flyoffs, "Popups").transform, "m_panel_transform_screens",
            child(flyoffs, "Screens").transform, "m_panel_transform_world", child(flyoffs, "World").transform,
            "m_spawn_delay", 0.05f, "m_count_exponent", 0.5f, "m_count_max", 10, "m_count_linear_cap", 5, "m_total_resource_max", 20);
        // Every non-public instance field of type ResourceID on UIPrefabReferences gets an id for
        // UI/<class>, so the loop below must find a class for each such field.
        UIPrefabReferences references = add<UIPrefabReferences>(ui);
        foreach (FieldInfo field in typeof(UIPrefabReferences).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType != typeof(ResourceID)) continue;
            // each prefab lies at UI/<the class the field maps to>, as UIPrefabReferences.validate expects
            string name = field.Name.Substring(2).Replace("_", "");
            // Two field names do not spell their class and are mapped by hand. Any other name is
            // matched case-insensitively against the top-level types of UIBase's assembly, so
            // screenshop finds ScreenShop. A name with no match leaves type null, and the next
            // line then throws.
            Type type = name == "popupcrosspromo" ? typeof(PopupXPromo) : name == "widgetreward" ? typeof(WidgetRewardIcon)
                : Array.Find(typeof(UIBase).Assembly.GetTypes(), x => !x.IsNested && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            // The path uses the class's real spelling, the same key the Resources.Register calls
            // below and the flyoff loop register under.
            field.SetValue(references, res("UI/" + type.Name));
        }
        // Set for every prefab builder up to the world objects and cleared after them. fx and
        // tornado set the flag themselves and restore it, so they give assets inside or outside
        // this span.
        PlayerLoop.BuildingAssets = true;
        Resources.Register("UI/HUDTop", hud_top());
        Resources.Register("UI/ScreenMachines", screen_machines());
        Resources.Register("UI/ScreenPrizeLines", screen_prize_lines());
        Resources.Register("UI/PopupConfirmation", popup_confirmation());
        // A generic message stays 3 seconds. popup_message names the prefab after its class, which
        // matches the UI path it is registered at.
        Resources.Register("UI/PopupGenericMessage", popup_message<PopupGenericMessage>(3));
        // set returns the component it filled, so .gameObject gets back to the popup object for
        // registration.
        Resources.Register("UI/PopupFacebookShare", set(popup_message<PopupFacebookShare>(10).GetComponent<PopupFacebookShare>(), "m_dismiss_on_confirm", true).gameObject);
        Resources.Register("UI/PopupPrizeInfo", popup_prize_info());
        Resources.Register("UI/ScreenShop", screen_shop());
        Resources.Register("UI/PopupSettings", popup_settings());
        Resources.Register("UI/PopupWatchVideos", popup_watch_videos());
        Resources.Register("UI/PopupFacebookInvite", popup_facebook_invite());
        // Each concrete FlyoffBase class in its assembly gets its own prefab under UI/<class
        // name>, the path the UIPrefabReferences loop gives flyoff fields.
        foreach (Type type in Array.FindAll(typeof(FlyoffBase).Assembly.GetTypes(), x => typeof(FlyoffBase).IsAssignableFrom(x) && !x.IsAbstract))
        {
            Resources.Register("UI/" + type.Name, flyoff(type));
        }
        Resources.Register("UI/PopupLoginReward", popup_login_reward());
        Resources.Register("UI/PopupMissions", popup_missions());
        Resources.Register("UI/ScreenClaws", screen_claws());
        // The claw sell popup stays 30 seconds and the claw attribute popup 5.
        Resources.Register("UI/PopupClawSell", popup_message<PopupClawSell>(30));
        Resources.Register("UI/PopupClawAttribute", popup_message<PopupClawAttribute>(5));
        // a resource's info has one button; a currency's has two, to get it free and to the shop
        GameObject resource_info = popup_message<PopupPlayerResourceInfo>(30);
        UILabel[] buttons = { label(resource_info, "OK"), label(resource_info, "Free"), label(resource_info, "Shop") };
        // Each button label shows its object's name as text: OK, Free and Shop.
        Array.ForEach(buttons, x => x.text = x.name);
        set(resource_info.GetComponent<PopupPlayerResourceInfo>(), "m_display_single_button", new[] { buttons[0].gameObject },
            "m_display_two_buttons", new[] { buttons[1].gameObject, buttons[2].gameObject });
        Resources.Register("UI/PopupPlayerResourceInfo", resource_info);
        Resources.Register("UI/WidgetDebug", widget_debug());
        Resources.Register("UI/WidgetRewardIcon", widget_reward_icon());
        Resources.Register("UI/ScreenPrizeWheel", screen_prize_wheel());
        Resources.Register("UI/PopupLevelUp", popup_level_up());
        Resources.Register("UI/PopupPrizeWheel", popup_prize_wheel());
        GameObject first_spin = new GameObject("TutorialScreenPrizeWheel00"); // the first spin's tutorial lands the wheel on its prize slot
        add<TutorialScreenPrizeWheel00>(first_spin, "m_forced_slot_type", PrizeWheelSlotType.PrizeOne);
        // The tutorial objects are built inline rather than by a helper, so they are filled here
        // before registration, as every helper does before it returns.
        Resources.FillBlank(first_spin);
        Resources.Register("UI/TutorialScreenPrizeWheel00", first_spin);
        GameObject line_tutorial = new GameObject("TutorialScreenPrizeLines00"); // a completed line's tutorial shows its new bonus level
        add<TutorialScreenPrizeLines00>(line_tutorial, "m_widget_bonus_level", bonus_level(line_tutorial));
        Resources.FillBlank(line_tutorial);
        Resources.Register("UI/TutorialScreenPrizeLines00", line_tutorial);
        Resources.Register("UI/PopupMysteryReward", popup_mystery_reward());
        // Like the Facebook share popup, the boost offer is dismissed on confirm; it stays 30
        // seconds.
        Resources.Register("UI/PopupBoostOffer", set(popup_message<PopupBoostOffer>(30).GetComponent<PopupBoostOffer>(), "m_dismiss_on_confirm", true).gameObject);
        // The joystick prefab is registered under no path: JoystickManager receives the component
        // itself as its only prefab.
        Joystick joystick = add<Joystick>(new GameObject("Joystick"));
        Resources.FillBlank(joystick.gameObject);
        Resources.Register("UI/HUDBottom", hud_bottom());
        Resources.Register("UI/Toaster", toaster());
        // The path matches the res call of the ClawBasic definition under ClawManager, which is
        // how that definition finds this prefab.
        Resources.Register("Claws/ClawBasic/ClawLogic", claw());
        // Both machines get the same layout from separate builds. StarryNile has no MachineLogic
        // registered, so its resource id loads a blank prefab.
        Resources.Register("Machines/Arcade/MachineLogic", machine_logic());
        Resources.Register("Machines/Boardwalk/MachineLogic", machine_logic());
        // One world object per loot id used below. Loot/<id>/WorldObject is the path that loot
        // records for each LootBase.
        foreach (string id in new[] { "ArcadeCupcake", "ArcadeDonut", "ArcadeLollipop", "ArcadeCapsuleTickets", "ArcadeCapsuleMagnet", "ArcadeCapsuleClaw", "ArcadeCapsuleMystery" })
        {
            Resources.Register("Loot/" + id + "/WorldObject", world_object(id));
        }
        // Cleared before the scene's own roots, which are built as ordinary scene objects.
        PlayerLoop.BuildingAssets = false;

        // the player and the content
        add<Player>(root("Player"), "m_level_cap", 50, "m_round_multiple", 5,
            "m_manual_definitions", new[] { make(typeof(Player), "LevelDefinitionManual", "m_level", 1, "m_xp_requirement", 100) },
            "m_multiplier_definitions", new[] { make(typeof(Player), "LevelDefinitionMultiplier", "m_level_start", 2, "m_level_end", 50, "m_xp_multiplier", 1.2f) });

        // Each resource is a child of the manager with its type and a save key id spelled like its
        // enum value.
        GameObject resources = root("PlayerResourceManager");
        add<PlayerResourceManager>(resources);
        // Coins start at 100, with a collection base of 50 and a maturity of 240 minutes, that is
        // 4 hours.
        item<PlayerResourceCurrencyLimited>(resources, "Coins", "m_type", PlayerResourceType.CurrencyLimited, "m_save_key_id", "CurrencyLimited",
            "m_starting_amount", 100, "m_collection_amount_base", 50, "m_maturity_time_minutes", 240);
        item<PlayerResource>(resources, "Tickets", "m_type", PlayerResourceType.CurrencyPrimary, "m_save_key_id", "CurrencyPrimary");
        // Gems start at 5 and prize wheel spins at 1.
        item<PlayerResourcePremium>(resources, "Gems", "m_type", PlayerResourceType.CurrencyPremium, "m_save_key_id", "CurrencyPremium", "m_starting_amount", 5);
        item<PlayerResource>(resources, "Spins", "m_type", PlayerResourceType.PrizeWheelSpin, "m_save_key_id", "PrizeWheelSpin", "m_starting_amount", 1);
        item<PlayerResourceXP>(resources, "XP", "m_type", PlayerResourceType.XP, "m_save_key_id", "XP");

        GameObject machines = root("MachineManager");
        add<MachineManager>(machines);
        // The Arcade unlocks at level 1 and starts with three prizes and a ticket capsule on its
        // floor. placed sends the capsule to the capsule manager because its id contains Capsule.
        machine(machines, MachineType.Arcade, 1, placed("ArcadeCupcake", 0, 0), placed("ArcadeDonut", 2, 2), placed("ArcadeLollipop", -2, 3),
            placed("ArcadeCapsuleTickets", 3, -3));
        // Boardwalk unlocks at 18 and StarryNile at 56, both with no starting objects.
        machine(machines, MachineType.Boardwalk, 18);
        machine(machines, MachineType.StarryNile, 56);

        GameObject lines = root("PrizeLineManager");
        add<PrizeLineManager>(lines);
        // The Arcade's line A, named Sweets. Every prize built by prize joins it, because prize
        // sets line A and loot sets the Arcade.
        item<PrizeLine>(lines, "ArcadeSweets", "m_machine_type", MachineType.Arcade, "m_prize_line_type", PrizeLineType.LineA, "m_bonus_type",
            PrizeLineBonusType.AcquisitionResourcePrimary, "m_icon_name", "PrizeLineSweets", "m_display_name", "Sweets", "m_display_name_singular", "Sweet");
        GameObject prizes = root("PrizeManager");
        add<PrizeManager>(prizes);
        // Three prizes of rising rarity. prize gives each the id Arcade<name>, matching the world
        // objects registered above.
        prize(prizes, "Cupcake", LootPrizeRarity.One);
        prize(prizes, "Donut", LootPrizeRarity.Two);
        prize(prizes, "Lollipop", LootPrizeRarity.Three);

        GameObject capsules = root("CapsuleManager");
        // The global lock of each capsule type sets its unlock level: claw 5, boost 3, resource 0,
        // mystery 6. The mystery lock also sets m_unlock_grabs to 20.
        add<CapsuleManager>(capsules, "m_capsule_locks", new[] { capsule_lock(CapsuleType.Claw, 5), capsule_lock(CapsuleType.Boost, 3), capsule_lock(CapsuleType.Resource, 0),
            set(capsule_lock(CapsuleType.MysteryReward, 6), "m_unlock_grabs", 20) });
        // Each capsule also has its own lock. The ticket capsule's lock sets 5 grabs, and its
        // generator gives between 5 and 10 tickets (CurrencyPrimary).
        loot<LootCapsuleResource>(capsules, "ArcadeCapsuleTickets", "m_local_lock", set(capsule_lock(CapsuleType.Resource, 0), "m_unlock_grabs", 5), "m_icon_name", "CapsuleResource",
            "m_reward_generator", set(new RewardGeneratorResourceCapsule(), "m_unique_id", "ArcadeCapsuleTickets", "m_type", PlayerResourceType.CurrencyPrimary, "m_min_amount", 5, "m_max_amount", 10));
        loot<LootCapsuleClaw>(capsules, "ArcadeCapsuleClaw", "m_local_lock", capsule_lock(CapsuleType.Claw, 0), "m_icon_name", "CapsuleClaw");
        // The magnet capsule is tied to the MagnetClaw boost.
        loot<LootCapsuleBoost>(capsules, "ArcadeCapsuleMagnet", "m_local_lock", capsule_lock(CapsuleType.Boost, 0), "m_icon_name", "CapsuleBoost",
            "m_acquisition_boost_type", BoostType.MagnetClaw);
        // loot returns the LootCapsuleMysteryReward, and its object then gets a child generator
        // whose min and max are both 5, a fixed 5 gems.
        item<RewardGeneratorResourceLinearComponent>(loot<LootCapsuleMysteryReward>(capsules, "ArcadeCapsuleMystery", "m_local_lock", capsule_lock(CapsuleType.MysteryReward, 0),
            "m_icon_name", "CapsuleMystery").gameObject, "MysteryGems", "m_generator", set(new RewardGeneratorResourceLinear(), "m_unique_id", "MysteryGems", "m_utility", 1,
            "m_type", PlayerResourceType.CurrencyPremium, "m_min_amount", 5, "m_max_amount", 5));

        GameObject boosts = root("BoostManager");
        // At most two boosts can be active at once, and each of the three boost types has an
        // offer.
        add<BoostManager>(boosts, "m_expiring_threshold", 10, "m_expired_step", 30, "m_expires_until_step", 3, "m_max_active_boosts", 2,
            "m_offers", new[] { boost_offer(BoostType.ResourceMultiplier), boost_offer(BoostType.MagnetClaw), boost_offer(BoostType.FastRope) });
        // boost takes the active value and then the inactive value: Double Rewards is 2 while
        // active and 1 otherwise.
        boost<BoostResourceMultiplier>(boosts, BoostType.ResourceMultiplier, "Double Rewards", 2, 1);
        // the magnet pulls the three closest objects and may drop one on the way
        boost<BoostMagnetClaw>(boosts, BoostType.MagnetClaw, "Magnet Claw", 0.5f, 1, "m_magnet_strength", 5, "m_objects_grabbed", 3, "m_drop_data", new[] {
            set(new MagnetEffectDropData(), "m_objects_dropped", 0, "m_weight", 2), set(new MagnetEffectDropData(), "m_objects_dropped", 1, "m_weight", 1) },
            "m_capsule_resource_weight", 1, "m_capsule_boost_weight", 1, "m_capsule_claw_weight", 1);
        // Fast Rope uses the plain Boost class, also with 2 and 1.
        boost<Boost>(boosts, BoostType.FastRope, "Fast Rope", 2, 1);

        GameObject powers = root("PowerManager");
        // Each power is a child of PowerManager. GameHelperPC2 fetches the tornado and acquisition
        // powers from it by PowerType.
        add<PowerManager>(powers);
        // the explosion throws straight up at its centre, barely tilted out at its rim; its helper forces carry a prize to the bin
        item<PowerExplosion>(powers, "Explosion", "m_display_name", "Explosive Grabs", "m_num_chain_rolls", 2, "m_chain_base_chance", 0.2f, "m_fx_prefab", fx("Explosion"),
            "m_force_curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.01f)));
        // The two waypoints are children of PowerManager at x = -1 and x = 1. The tornado prefab
        // is built as an asset by tornado.
        item<PowerTornado>(powers, "Tornado", "m_display_name", "Tornado", "m_duration_base", 5, "m_duration_level_multiplier", 1, "m_duration_level_exponent", 1,
            "m_tornado_prefab", tornado(), "m_tornado_fx_prefab", fx("TornadoFx"), "m_waypoints", new object[] { at(powers, "WaypointLeft", new Vector3(-1, 0, 0)),
            at(powers, "WaypointRight", new Vector3(1, 0, 0)) });
        // The two lightning effects are separate prefabs, both built by fx under the same name.
        item<PowerLightningStorm>(powers, "LightningStorm", "m_display_name", "Lightning Storm", "m_fx_prefab_1", fx("Lightning"), "m_fx_prefab_2", fx("Lightning"));
        // Light Circle is the AcquisitionRandom power, whose Targets GameHelperPC2 can leave out
        // of the idle objects.
        item<PowerAcquisitionRandom>(powers, "AcquisitionRandom", "m_display_name", "Light Circle", "m_num_acquired_base_amount", 1, "m_ascention_delta", Vector3.up,
            "m_ascention_duration", 1, "m_delay_between_acquisition", 0.5f, "m_acquire_start_fx_prefab", fx("LightStart"), "m_acquire_end_fx_prefab", fx("LightEnd"));
        // A single bucket with weight 1 and an empty loot list.
        item<PowerSpawnUncommonLoot>(powers, "SpawnUncommonLoot", "m_display_name", "Uncommon Loot", "m_num_spawns_base_amount", 2,
            "m_uncommon_loot_buckets", new[] { make(typeof(PowerSpawnUncommonLoot), "UncommonLootBucket", "m_loot_list", new object[0], "m_weight", 1) });

        GameObject products = root("ProductManager");
        add<ProductManager>(products);
        // Among the boosts only DoubleRewards sets a price, 20 gems. Each product's widget path
        // goes into ResourceRecords through res.
        item<ProductStandardBoost>(products, "DoubleRewards", "m_widget_id", res("Widgets/ProductDoubleRewards"), "m_display_name", "Double Rewards",
            "m_sort_weight", 1, "m_price", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 20), "m_boost_type", BoostType.ResourceMultiplier);
        item<ProductStandardBoost>(products, "MagnetClaw", "m_widget_id", res("Widgets/ProductMagnetClaw"), "m_display_name", "Magnet Claw",
            "m_sort_weight", 2, "m_boost_type", BoostType.MagnetClaw);
        item<ProductStandardBoost>(products, "FastRope", "m_widget_id", res("Widgets/ProductFastRope"), "m_display_name", "Fast Rope",
            "m_sort_weight", 3, "m_boost_type", BoostType.FastRope);
        // Bag of Coins costs 10 gems and uses a collection base of 100, rounded to multiples of 5.
        item<ProductStandardCurrencyLimited>(products, "BagOfCoins", "m_widget_id", res("Widgets/ProductBagOfCoins"), "m_display_name", "Bag of Coins",
            "m_sort_weight", 1, "m_price", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 10),
            "m_variant", ProductStandardCurrencyLimited.Variant.One, "m_collection_base_amount", 100, "m_round_multiple", 5);
        // item returns the component, so .gameObject gives the object the offers are added to.
        GameObject gems = item<ProductIAPCurrencyPremium>(products, "PileOfGems", "m_widget_id", res("Widgets/ProductPileOfGems"), "m_display_name", "Pile of Gems",
            "m_sort_weight", 1, "m_variant", ProductIAPCurrencyPremium.Variant.One).gameObject;
        // Both offers sit on one product and are tied to SaleCurrencyPremium01. By
        // IAPOffer.refresh, the regular 50-gem offer is enabled only while that sale is not the
        // active one, and the 75-gem sale offer only while it is.
        offer(gems, "CurrencyPremiumVariantOne", "$0.99", "CurrencyPremium", 50, "SaleCurrencyPremium01", false);
        offer(gems, "CurrencyPremiumSaleOne", "$0.99", "CurrencyPremium", 75, "SaleCurrencyPremium01", true);
        GameObject pack = item<ProductIAPCurrencyPremium>(products, "StarterPack", "m_widget_id", res("Widgets/ProductStarterPack"), "m_display_name", "Starter Pack",
            "m_variant", ProductIAPCurrencyPremium.Variant.PackOne).gameObject;
        // With a null sale name, refresh enables the offer whatever sale is active.
        offer(pack, "CurrencyPremiumPackOne", "$4.99", "CurrencyPremium", 100, null, false);
        // Buying the pack also gives 500 coins and a Double Rewards boost.
        add<GiftWithPurchase>(pack, "m_resources", new[] { new PlayerResourceChangeData(PlayerResourceType.CurrencyLimited, 500) }, "m_boosts",
            new[] { BoostType.ResourceMultiplier });
        GameObject coins = item<ProductIAPCurrencyLimited>(products, "ChestOfCoins", "m_widget_id", res("Widgets/ProductChestOfCoins"), "m_display_name",
            "Chest of Coins", "m_sort_weight", 1, "m_variant", ProductIAPCurrencyLimited.Variant.One, "m_collection_base_amount", 500, "m_round_multiple", 5).gameObject;
        // A coins offer with no sale, so it is always enabled.
        offer(coins, "CurrencyLimitedVariantOne", "$1.99", "CurrencyLimited", 500, null, false);

        // Login rewards start at level 2. The three slots scale from 20 coins, 30 tickets and 5
        // gems.
        add<LoginRewardManager>(root("LoginRewardManager"), "m_min_player_level", 2, "m_login_reward_slots", new[] {
            set(new LoginRewardSlot(), "m_reward_generator", scaling("LoginDay1", PlayerResourceType.CurrencyLimited, 20)),
            set(new LoginRewardSlot(), "m_reward_generator", scaling("LoginDay2", PlayerResourceType.CurrencyPrimary, 30)),
            set(new LoginRewardSlot(), "m_reward_generator", scaling("LoginDay3", PlayerResourceType.CurrencyPremium, 5)) });

        GameObject missions = root("MissionManager");
        GameObject first = child(missions, "FirstMission");
        // The first mission's generator. Its condition, action, objective and reward are further
        // components and children of the same object.
        add<LinearMissionGenerator>(first, "m_unique_generator_id", "FirstMission", "m_mission_assistance_grab_threshold", 5, "m_mission_assistance_spawn_max", 1);
        // from level 2, and it sets a cupcake in the machine
        add<GameConditionPlayerLevel>(first, "m_compare_type", CompareType.GreaterThanEqual, "m_level", 2);
        add<MissionGenerationActionSpawnLoot>(first, "m_action", set(new GameActionSpawnLoot(), "m_loot_id", "ArcadeCupcake"));
        // The first mission asks for 3 loot of any kind, its objective's base value.
        objective(first, "FirstMissionGrab", 3);
        // Its reward scales from 20 tickets.
        item<RewardGeneratorResourceScalingComponent>(first, "FirstMissionReward", "m_generator", scaling("FirstMissionReward", PlayerResourceType.CurrencyPrimary, 20));
        // Two mission slots unlock at levels 2 and 4. The two repeatable generators are built
        // alike by repeatable under different ids.
        add<MissionManager>(missions, "m_slots", new[] { set(new MissionSlot(), "m_unlock_level", 2), set(new MissionSlot(), "m_unlock_level", 4) },
            "m_priority_repeatable_mission_generator", repeatable(missions, "PriorityRepeatable"), "m_repeatable_mission_generator", repeatable(missions, "Repeatable"));

        // Three looping level rewards, each with a base and a level multiplier: coins 0 and 0,
        // tickets 10 and 2, gems 2 and 0.5.
        add<LevelRewardManager>(root("LevelRewardManager"), "m_looping_level_rewards", new[] { level_reward(PlayerResourceType.CurrencyLimited, 0, 0),
            level_reward(PlayerResourceType.CurrencyPrimary, 10, 2), level_reward(PlayerResourceType.CurrencyPremium, 2, 0.5f) });
        GameObject bonuses = root("BonusManager");
        // Four proc chances rising by 0.1. The only resource proc gives XP with value 10.
        item<ClawBonusPlayerResourceRandom>(bonuses, "LuckyLoot", "m_utility", 1, "m_proc_chance", new object[] { 0.1f, 0.2f, 0.3f, 0.4f }, "m_resource_rolls_base", 1,
            "m_resource_rolls_multiplier_min", 0.5f, "m_resource_rolls_multiplier_max", 1, "m_proc_data", new[] {
            make(typeof(ClawBonusPlayerResourceRandom), "PlayerResourceProc", "m_player_resource_type", PlayerResourceType.XP, "m_weight", 1, "m_value", 10) });
        // The Tornado bonus names PowerType.Tornado with a 0.5 delay, and its four chances rise by
        // 0.05.
        item<ClawBonusPower>(bonuses, "Tornado", "m_utility", 1, "m_proc_chance", new object[] { 0.05f, 0.1f, 0.15f, 0.2f }, "m_bonus_type", ClawBonusType.PowerTornado,
            "m_power_type", PowerType.Tornado, "m_delay", 0.5f);
        // a friend bonus for each tier (FacebookFriendBonusTier), 5 more friends each
        add<BonusManager>(bonuses, "m_facebook_friend_bonuses", Enumerable.Range(0, 4).Select(x => set(new FacebookFriendBonus(), "m_friends_per_tier", 5,
            "m_currency_limited_bonus_percent_per_tier", 0.1f)).ToArray());
        GameObject inventory = root("ClawInventory");
        // Three claw name generators of equal weight. {0} and {1} mark where the variant words go.
        item<ClawNameGeneratorSimple>(inventory, "Grabber", "m_id", "Grabber", "m_name", "Grabber", "m_weight", 1);
        item<ClawNameGeneratorSingleVariant>(inventory, "Snatcher", "m_id", "Snatcher", "m_name", "{0} Snatcher", "m_variants", new object[] { "Swift", "Lucky" }, "m_weight", 1);
        item<ClawNameGeneratorDoubleVariant>(inventory, "Claw", "m_id", "Claw", "m_name", "{0} {1} Claw", "m_variant_primary", new object[] { "Golden", "Silver" },
            "m_variants_secondary", new object[] { "Candy", "Thunder" }, "m_weight", 1);
        // The default claw uses the ClawBasic definition with one lucky loot attribute
        // (PlayerResourceRandom), capped at 3 points.
        add<ClawInventory>(inventory, "m_default_claw", set(new ClawSaveData(), "m_resource_definition_id", "ClawBasic",
            "m_display_name", "Basic Claw", "m_attributes", new[] { new ClawAttribute(ClawBonusType.PlayerResourceRandom) { PointLimit = 3 } }));
        // A Facebook login gives 10 gems.
        add<SocialManager>(root("SocialManager"), "m_facebook_login_reward", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 10),
            "m_share_claw_max_level", 5, "m_share_level_up", 5);
        // Both interstitial settings are in seconds, as their names say: 120 for idle, 5 at game
        // start.
        add<AdManager>(root("AdManager"), "m_idle_interstitial_threshold_seconds", 120, "m_game_start_interstitial_delay_seconds", 5);
        // the sounds: a source for the music (it loops) and one to start with for looping and for other sounds; an item for every sound the
        // game plays (the music a minute long, the rest a second), and each prize's own sound
        GameObject sound = root("SoundManager");
        AudioSource music = child(sound, "Music").AddComponent<AudioSource>();
        // Only the music source loops.
        music.loop = true;
        // A straight line from (0, 0) to (1, 1) with tangent 1 at both ends. Every fade, duck and
        // lift below uses it.
        AnimationCurve linear = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
        // The looping and standard nodes are children holding one AudioSource each. The ducked
        // modifier is 0.3, and ducking and lifting each take half a second.
        add<SoundManager>(sound, "m_music_source", music, "m_node_audio_sources_looping", item<AudioSource>(sound, "Looping").gameObject,
            "m_node_audio_sources_standard", item<AudioSource>(sound, "Standard").gameObject, "m_music_fade_in_curve", linear, "m_music_fade_in_duration", 1,
            "m_music_fade_out_curve", linear, "m_music_fade_out_duration", 1, "m_music_ducked_modifier", 0.3f, "m_music_ducking_curve", linear,
            "m_music_ducking_duration", 0.5f, "m_music_lifting_curve", linear, "m_music_lifting_duration", 0.5f);
        // Every SoundType except None gets an item named after it.
        foreach (SoundType type in Array.FindAll((SoundType[])Enum.GetValues(typeof(SoundType)), x => x != SoundType.None))
        {
            item<SoundItemNormal>(sound, type.ToString(), "m_sound", type, "m_audio_clip", new AudioClip { name = type.ToString(), length = type == SoundType.MusicNewnessSticker ? 60 : 1 });
        }
        foreach (string id in new[] { "ArcadeCupcake", "ArcadeDonut", "ArcadeLollipop" })
        {
            // Each prize sound is found through a resource id, and its clip is registered at that
            // same Sounds/<id> path.
            item<SoundItemPrize>(sound, id, "m_prize_unique_id", id, "m_resource_id", res("Sounds/" + id));
            Resources.Register("Sounds/" + id, new AudioClip { name = id, length = 1 });
        }
        add<GameMetrics>(root("GameMetrics"));
        GameObject notifications = root("GameNotificationManager");
        // The blackout runs from hour 22 to hour 8, across midnight.
        add<GameNotificationManager>(notifications, "m_blackout_period_start_hour", 22, "m_blackout_period_end_hour", 8);
        // Two lapsed-player notifications, after 1 day and after 3 days.
        item<GameNotificationPlayerLapsed>(notifications, "LapsingPrimary", "m_notification_type", NotificationType.PlayerLapsingPrimary, "m_days", 1,
            "m_alert_title_text", "Prize Claw 2", "m_alert_body_text", "The claw misses you! Come back and grab some prizes.");
        item<GameNotificationPlayerLapsed>(notifications, "LapsingSecondary", "m_notification_type", NotificationType.PlayerLapsingSecondary, "m_days", 3,
            "m_alert_title_text", "Prize Claw 2", "m_alert_body_text", "New prizes are waiting in the machine!");
        item<GameNotificationCollectLoginReward>(notifications, "CollectLoginReward", "m_alert_title_text", "Prize Claw 2",
            "m_alert_body_text", "Your daily reward is ready to collect!");
        item<GameNotificationCollectCurrencyLimited>(notifications, "CollectCurrencyLimited", "m_alert_title_text", "Prize Claw 2",
            "m_alert_body_text", "Your free coins are ready to collect!");
        // The sale notification fires at hour 18 on weekdays and hour 12 at weekends. Its single
        // fire-time entry has weight 1 and a weekend weight multiplier of 2.
        item<GameNotificationSale>(notifications, "Sale", "m_alert_title_text", "Prize Claw 2", "m_alert_body_text", "Gems are on sale!", "m_fire_time_weekday_hour", 18,
            "m_fire_time_weekend_hour", 12, "m_fire_time_data", new[] { make(typeof(GameNotificationSale), "SaleNotificationFireTimeData", "m_days", 1, "m_weight", 1,
            "m_weekend_weight_multiplier", 2) });
        add<SaleManager>(root("SaleManager"));
        // Prize wheel coins come in multiples of 5, at least 10. The modifiers 1, 0.5 and 0.25 are
        // numbered 00 to 02, like the wheel's three coin slot types.
        add<PrizeWheelLogic>(root("PrizeWheelLogic"), "m_currency_limited_multiple", 5, "m_currency_limited_min_reward", 10,
            "m_currency_limited_modifier_00", 1, "m_currency_limited_modifier_01", 0.5f, "m_currency_limited_modifier_02", 0.25f);
        GameObject automation = root("ClawAutomation");
        // Automation waits 1 second before each dismissal.
        add<ClawAutomation>(automation, "m_delay_popup_dismiss", 1, "m_delay_screen_dismiss", 1, "m_delay_tutorial_dismiss", 1,
            "m_currency_limited_percent_check", 0.5f);
        add<ClawCheats>(automation);
        // The data request menu gets its own root.
        add<AutomationDataRequestMenuPC2>(root("AutomationDataRequestMenu"));

        // the world the claw plays in
        GameObject world = root("World");
        add<LightForWorld>(world);
        // rope builds the Rope under the world root.
        rope(world);
        GameObject claws = child(world, "ClawManager");
        add<ClawManager>(claws);
        // The ClawBasic definition's resource path is the one the claw prefab was registered at;
        // its widget path gets a record too.
        item<ClawResourceDefinition>(claws, "ClawBasic", "m_utility", 1, "m_unique_id", "ClawBasic", "m_resource_id", res("Claws/ClawBasic/ClawLogic"),
            "m_widget_id", res("Widgets/ClawBasic"));
        // ClawHelper's appraisal and attribute settings. The Arcade limits a claw to 3 to 6
        // attribute points.
        add<ClawHelper>(world, "m_appraisal_value_min", 10, "m_appraisal_level_modifier", 0.5f, "m_appraisal_level_limit_modifier", 0.1f,
            "m_appraisal_ceiling_multiple", 5, "m_num_attributes_min", 1, "m_num_attributes_max", 3, "m_attribute_points_per_level", 1, "m_attribute_point_limit_min", 3,
            "m_attribute_point_limit_max", 10, "m_slot_point_cost", 1, "m_generation_machine_limits", new[] { make(typeof(ClawHelper), "GenerationMachineLimit",
            "m_machine_type", MachineType.Arcade, "m_attribute_points_limit_min", 3, "m_attribute_points_limit_max", 6) });
        // The joystick component built earlier is the manager's only prefab.
        add<JoystickManager>(world, "m_joystick_prefabs", new[] { joystick });
        GameObject factory = child(world, "WorldObjectFactory");
        // Spawn categories by utility: prizes 1, capsules 0.3, resources 0.2, boosts 0.1, claws
        // 0.05.
        add<SpawnLogic>(factory, "m_prizes", make(typeof(SpawnLogic), "PrizeCategory", "m_utility", 1, "m_utility_low_prize_to_capsule_ratio", 0.5f,
            "m_low_prize_to_capsule_ratio_threshold", 2), "m_capsules", category(0.3f), "m_boosts", category(0.1f), "m_claws", category(0.05f), "m_resources", category(0.2f));
        // The factory spawns waves of 1 to 3, 5 apart, against a population threshold of 12.
        add<WorldObjectFactory>(factory, "m_rare_spawn_fx_prefab", fx("RareSpawnFx"), "m_rare_spawn_fx_delay", 0.5f, "m_population_capsule_value", 1, "m_population_prize_value", 1, "m_population_spawn_threshold", 12,
            "m_spawn_wave_min", 1, "m_spawn_wave_max", 3, "m_spawn_wave_interval", 5);

        // ResourceMetaData is private to ResourceRecords, so it is looked up and built through
        // reflection.
        Type meta = typeof(ResourceRecords).GetNestedType("ResourceMetaData", BindingFlags.NonPublic);
        object[] records = new object[s_paths.Count];
        for (int i = 0; i < records.Length; i++)
        {
            // Id i + 1 matches res, which returns the list's count after adding: the first path
            // has index 0 and id 1. Each record is built from its id, its path and the type string
            // prefab.
            records[i] = Activator.CreateInstance(meta, i + 1, s_paths[i], "prefab");
        }
        // Built after every res call of the scene. A path added after this line would have no
        // record.
        Resources.Register("ResourceRecords", set(ScriptableObject.CreateInstance<ResourceRecords>(), "m_resources", records));
        activate();
    }

    // The HUD's top bar: a widget for each resource the player sees (coins, tickets, gems, level).
    static GameObject hud_top()
    {
        GameObject hud = new GameObject("HUDTop");
        add<HUDTop>(hud);
        resource_widget(hud, "Coins", PlayerResourceType.CurrencyLimited);
        resource_widget(hud, "Tickets", PlayerResourceType.CurrencyPrimary);
        resource_widget(hud, "Gems", PlayerResourceType.CurrencyPremium);
        // The Level widget is the XP widget with an extra level label.
        GameObject level = resource_widget(hud, "Level", PlayerResourceType.XP);
        set(level.GetComponent<WidgetPlayerResource>(), "m_label_level", label(level, "Level"));
        Resources.FillBlank(hud);
        return hud;
    }

    static GameObject resource_widget(GameObject hud, string name, PlayerResourceType type)
    {
        GameObject widget = child(hud, name);
        // The foreground panel is made on the HUD itself and named after the widget, as in
        // CoinsForeground, not under the widget.
        add<WidgetPlayerResource>(widget, "m_resource_type", type, "m_label", label(widget, "Amount"), "m_impact_tween", item<TweenScale>(widget, "Impact"),
            "m_frame_delta", 0.1f, "m_panel_foreground", item<UIPanel>(hud, name + "Foreground"));
        return widget;
    }

    // The first screen: a scroll view with a widget for each machine.
    static GameObject screen_machines()
    {
        GameObject screen = new GameObject("ScreenMachines");
        GameObject view = child(screen, "ScrollView");
        view.AddComponent<UIPanel>();
        // the coins bonus: its ready and no-connection displays play an animation when shown
        GameObject collect = child(screen, "m_widget_collect");
        GameObject ready = child(collect, "Ready"), offline = child(collect, "NoConnection");
        ready.AddComponent<Animation>();
        offline.AddComponent<Animation>();
        // WidgetCollect gets its ready and no-connection displays, with its amount label under the
        // ready display.
        add<ScreenMachines>(screen, "m_scroll_view", view.AddComponent<UIScrollView>(), "m_widget_collect",
            add<WidgetCollect>(collect, "m_display_ready", ready, "m_display_no_connection", offline, "m_label_amount", label(ready, "Amount")));
        GameObject grid = child(view, "Grid");
        // The machine widgets sit 400 apart in the grid.
        grid.AddComponent<UIGrid>().cellWidth = 400;
        for (int i = 0; i < 2; i++)
        {
            GameObject widget = child(grid, "Machine" + i), play = child(widget, "Play");
            // Each Play button's label reads Play.
            label(play, "Label").text = "Play";
            add<WidgetMachine>(widget, "m_label_locked", label(widget, "Locked"), "m_label_prize_lines", label(widget, "PrizeLines"),
                "m_label_character", label(widget, "Character"), "m_button_play", play.AddComponent<UIButton>());
        }
        Resources.FillBlank(screen);
        return screen;
    }

    // The prize lines of a machine: a scroll view with a large widget for each line (its prizes' slots), and a toggle button for each below.
    static GameObject screen_prize_lines()
    {
        GameObject screen = new GameObject("ScreenPrizeLines");
        GameObject view = child(screen, "ScrollView");
        view.AddComponent<UIPanel>();
        GameObject buttons = child(screen, "Buttons");
        // One toggle button, Line0, under the grid handed to the screen.
        item<UIToggle>(buttons, "Line0");
        add<ScreenPrizeLines>(screen, "m_scroll_view", view.AddComponent<UIScrollView>(), "m_button_grid", buttons.AddComponent<UIGrid>());
        GameObject grid = child(view, "Grid");
        grid.AddComponent<UIGrid>().cellWidth = 600;
        GameObject widget = child(grid, "PrizeLine0");
        // The title is an array holding one label under a Title child.
        add<WidgetPrizeLineLarge>(widget, "m_title", new object[] { label(child(widget, "Title"), "Label") }, "m_description", label(widget, "Description"),
            "m_widget_bonus_level", bonus_level(widget));
        // Three prize slots, one for each Arcade prize.
        for (int i = 0; i < 3; i++)
        {
            prize_slot(widget, "Prize" + i);
        }
        Resources.FillBlank(screen);
        return screen;
    }

    // A line's bonus level: a rank sprite with its number for each level reached.
    static WidgetBonusLevel bonus_level(GameObject parent)
    {
        GameObject ranks = child(parent, "BonusLevel");
        // One rank sprite for each level up to PrizeLine.MAX_LEVEL, each with its number label.
        for (int i = 0; i < PrizeLine.MAX_LEVEL; i++)
        {
            label(item<UISprite>(ranks, "Rank" + i).gameObject, "Label");
        }
        ranks.AddComponent<UIGrid>();
        // The grid and the widget are added after the rank children exist.
        return ranks.AddComponent<WidgetBonusLevel>();
    }

    // A prize's info: its name (or its exchange for tickets), its count and rarity.
    static GameObject popup_prize_info()
    {
        GameObject popup = new GameObject("PopupPrizeInfo");
        // The rarity widget comes from rarity, with title and count labels beside it.
        add<PopupPrizeInfo>(popup, "m_rarity", rarity(popup), "m_title", label(popup, "Title"), "m_count", label(popup, "Count"));
        Resources.FillBlank(popup);
        return popup;
    }

    // A yes/no question: its title and message, shown until answered (or 10 s), dismissed on either answer.
    static GameObject popup_confirmation()
    {
        GameObject popup = new GameObject("PopupConfirmation");
        // The message label is given as an array of one label.
        add<PopupConfirmation>(popup, "m_title_label", label(popup, "Title"), "m_message_label", new object[] { label(popup, "Message") },
            "m_dismiss_on_confirm", true, "m_seconds_to_show", 10);
        Resources.FillBlank(popup);
        return popup;
    }

    // A reward icon (the HUD's next level reward): its value, and the display that shows the icon of the machine a level unlocks.
    static GameObject widget_reward_icon()
    {
        GameObject icon = new GameObject("WidgetRewardIcon");
        // The machine display is a WidgetIcon2D child.
        add<WidgetRewardIcon>(icon, "m_value", new object[] { label(icon, "Value") }, "m_display_machine", item<WidgetIcon2D>(icon, "Machine").gameObject);
        Resources.FillBlank(icon);
        return icon;
    }

    // The debug widget: its drop-down list calls on_menu_item_selected when an item is picked.
    static GameObject widget_debug()
    {
        GameObject go = new GameObject("WidgetDebug");
        WidgetDebug debug = add<WidgetDebug>(go, "m_popup_list", item<UIPopupList>(go, "PopupList"), "m_button_up", item<UISprite>(go, "Up").gameObject,
            "m_button_down", item<UISprite>(go, "Down").gameObject);
        // An EventDelegate by method name: on_menu_item_selected on this WidgetDebug runs when the
        // list's value changes.
        debug.GetComponentInChildren<UIPopupList>().onChange.Add(new EventDelegate(debug, "on_menu_item_selected"));
        Resources.FillBlank(go);
        return go;
    }

    // The login reward popup: an icon for each login reward slot, each with its tick.
    static GameObject popup_login_reward()
    {
        GameObject popup = new GameObject("PopupLoginReward");
        add<PopupLoginReward>(popup, "m_mesage", label(popup, "Message"));
        // Three reward icons, one for each slot set on LoginRewardManager. Each icon has a
        // Complete child.
        for (int i = 0; i < 3; i++)
        {
            GameObject icon = child(popup, "Reward" + i);
            add<WidgetRewardIcon>(icon, "m_value", new object[] { label(icon, "Value") });
            item<WidgetComplete>(icon, "Complete");
        }
        Resources.FillBlank(popup);
        return popup;
    }

    // The missions popup: a widget for each mission slot (it shifts itself in and out), its texts in labels; the text of a
    // locked slot in the display that the widget shows and hides.
    static GameObject popup_missions()
    {
        GameObject popup = new GameObject("PopupMissions");
        add<PopupMissions>(popup);
        // Two widgets, one for each of MissionManager's two slots.
        for (int i = 0; i < 2; i++)
        {
            GameObject widget = child(popup, "Mission" + i), unavailable = child(widget, "Unavailable");
            // The WidgetShifting sits on the widget itself. The descriptions are an array of one
            // label, and the fill speed is 1.
            add<WidgetMission>(widget, "m_widget_shifting", widget.AddComponent<WidgetShifting>(), "m_label_descriptions", new object[] { label(widget, "Description") },
                "m_progress_label", label(widget, "Progress"), "m_label_reward_value", label(widget, "Reward"), "m_display_unavailable", unavailable,
                "m_label_unavailable", label(unavailable, "Label"),
                "m_label_skip_cost", label(widget, "SkipCost"), "m_fill_speed", 1);
        }
        Resources.FillBlank(popup);
        return popup;
    }

    // The claws screen: a scroll view of claw widgets; the selected claw's model, attributes, name, level and upgrade cost.
    static GameObject screen_claws()
    {
        GameObject screen = new GameObject("ScreenClaws");
        GameObject view = child(screen, "ScrollView");
        view.AddComponent<UIPanel>();
        GameObject grid = child(view, "Grid");
        grid.AddComponent<UIGrid>().cellWidth = 300;
        // NGUI's UICenterOnChild centres the scroll view on one claw widget.
        grid.AddComponent<UICenterOnChild>();
        // Three claw widgets, each with its selection tween.
        for (int i = 0; i < 3; i++)
        {
            GameObject widget = child(grid, "Claw" + i);
            add<WidgetClaw>(widget, "m_tween_selected", item<TweenScale>(widget, "Selected"));
        }
        GameObject upgrade = child(screen, "Upgrade");
        item<UIButton>(upgrade, "Button");
        add<ScreenClaws>(screen, "m_scroll_view", view.AddComponent<UIScrollView>(), "m_display_upgrade", upgrade, "m_label_claw_name", label(screen, "Name"),
            "m_label_claw_level", label(screen, "Level"), "m_label_upgrade_cost", label(upgrade, "Cost"));
        item<WidgetClawDisplay>(screen, "ClawDisplay", "m_claw_scale", 1);
        // One theme for each bonus type the BonusManager items use: lucky loot and tornado.
        object[] themes = { attribute_theme(ClawBonusType.PlayerResourceRandom, "LuckyLoot"), attribute_theme(ClawBonusType.PowerTornado, "Tornado") };
        // Three attribute widgets, matching ClawHelper's maximum of 3 attributes.
        for (int i = 0; i < 3; i++)
        {
            GameObject widget = child(screen, "Attribute" + i);
            add<WidgetClawAttribute>(widget, "m_themes", themes, "m_impact_tween", item<TweenScale>(widget, "Impact"), "m_speed_refresh", 1, "m_speed_upgrade", 1);
            item<ParticleSystem>(widget, "Particles");
        }
        Resources.FillBlank(screen);
        return screen;
    }

    static object attribute_theme(ClawBonusType type, string icon)
    {
        // GetUninitializedObject creates the theme without running any constructor or field
        // initializer, so only the two fields set here hold values.
        return set(RuntimeHelpers.GetUninitializedObject(typeof(WidgetClawAttribute.VisualTheme)), "m_claw_bonus_type", type, "m_icon_name", icon);
    }

    // A message popup (title and text) that stays the given seconds unless answered.
    static GameObject popup_message<T>(float seconds) where T : PopupGenericMessage
    {
        // The prefab is named after its class, which is the name its UI path uses.
        GameObject popup = new GameObject(typeof(T).Name);
        add<T>(popup, "m_seconds_to_show", seconds, "m_title_label", label(popup, "Title"), "m_message_label", new object[] { label(popup, "Message") });
        Resources.FillBlank(popup);
        return popup;
    }

    // The shop: a scroll view with a grid of product widgets for each of its displays.
    static GameObject screen_shop()
    {
        GameObject screen = new GameObject("ScreenShop");
        GameObject view = child(screen, "ScrollView");
        view.AddComponent<UIPanel>();
        // Three product grids, for gems, coins and boosts, and a label object for the ad removal
        // display.
        add<ScreenShop>(screen, "m_scroll_view", view.AddComponent<UIScrollView>(), "m_grid_iap_currency_premium", shop_grid<WidgetProductIAP>(view, "Gems"),
            "m_grid_iap_currency_limited", shop_grid<WidgetProductIAP>(view, "Coins"), "m_grid_standard_boosts", shop_grid<WidgetProductBoost>(view, "Boosts"),
            "m_display_ad_removal", label(screen, "AdRemoval").gameObject);
        Resources.FillBlank(screen);
        return screen;
    }

    static UIGrid shop_grid<T>(GameObject view, string name) where T : WidgetProductBase
    {
        GameObject grid = child(view, name);
        // Each grid holds one widget, named after the grid with 0 appended.
        GameObject widget = child(grid, name + "0");
        add<T>(widget, "m_label_title", label(widget, "Title"), "m_display_sale", label(widget, "Sale").gameObject);
        UIGrid ui_grid = grid.AddComponent<UIGrid>();
        // Widgets sit 300 apart.
        ui_grid.cellWidth = 300;
        return ui_grid;
    }

    static GameObject popup_settings()
    {
        GameObject popup = new GameObject("PopupSettings");
        // Four settings, each with its own TweenScale child.
        add<PopupSettings>(popup, "m_tween_double_click", item<TweenScale>(popup, "DoubleClick"), "m_tween_notifications", item<TweenScale>(popup, "Notifications"),
            "m_tween_music", item<TweenScale>(popup, "Music"), "m_tween_sfx", item<TweenScale>(popup, "Sfx"));
        GameObject facebook = child(popup, "Facebook");
        GameObject reward = child(facebook, "LoginReward");
        // The Facebook widget's displays: a login reward with its amount, and connecting, login,
        // logout and invite displays.
        add<WidgetFacebook>(facebook, "m_display_login_reward", reward, "m_label_currency_limited", label(reward, "Amount"), "m_display_connecting",
            label(facebook, "Connecting").gameObject, "m_display_login", label(facebook, "Login").gameObject, "m_display_logout", label(facebook, "Logout").gameObject,
            "m_display_invite", item<Animation>(facebook, "Invite").gameObject);
        GameObject google_play = child(popup, "GooglePlayGames");
        // The Google Play Games widget has a single label.
        add<WidgetGooglePlayGames>(google_play, "m_label", label(google_play, "Label"));
        Resources.FillBlank(popup);
        return popup;
    }

    // The rewarded video popup: a gem for every m_points_per_currency_premium points, a multiplier display for each step.
    static GameObject popup_watch_videos()
    {
        GameObject popup = new GameObject("PopupWatchVideos");
        // Three multiplier displays. A video is worth 10 base points, and 10 points make one gem.
        add<PopupWatchVideos>(popup, "m_displays_multiplier", new object[] { child(popup, "Multiplier0"), child(popup, "Multiplier1"), child(popup, "Multiplier2") },
            "m_impact_tween", item<TweenScale>(popup, "Impact"), "m_speed_slider", 0.05f, "m_time_out", 30, "m_base_points", 10, "m_points_per_currency_premium", 10);
        Resources.FillBlank(popup);
        return popup;
    }

    // The Facebook invite popup: a progress slider in its own bar for each friend bonus tier, filled in a second.
    static GameObject popup_facebook_invite()
    {
        GameObject popup = new GameObject("PopupFacebookInvite");
        // Four tiers, as many as the FacebookFriendBonus entries on BonusManager. Each slider sits
        // in its own Tier child.
        for (int i = 0; i < 4; ++i)
        {
            item<UISlider>(child(popup, "Tier" + i), "Slider");
        }
        add<PopupFacebookInvite>(popup, "m_fill_speed", 1);
        Resources.FillBlank(popup);
        return popup;
    }

    // A flyoff: a path of three points, flown in half a second; a resource flyoff carries the resource its name ends with.
    static GameObject flyoff(Type type)
    {
        GameObject flyoff = new GameObject(type.Name);
        // The path's three points are zero, up and one, flown in 0.5 seconds.
        Component component = set(flyoff.AddComponent(type), "m_bezier", item<BezierPath>(flyoff, "Path", "m_points", new object[] { Vector3.zero, Vector3.up, Vector3.one },
            "m_duration", 0.5f));
        foreach (PlayerResourceType resource in Enum.GetValues(typeof(PlayerResourceType)))
        {
            // Trailing digits are ignored and the rest must end with the resource's name, so a
            // class FlyoffCurrencyPremium2 would take CurrencyPremium. When several names match,
            // the last in enum order wins.
            if (component is FlyoffPlayerResource && type.Name.TrimEnd("0123456789".ToCharArray()).EndsWith(resource.ToString()))
            {
                set(component, "m_player_resource_type", resource);
            }
        }
        Resources.FillBlank(flyoff);
        return flyoff;
    }

    static void offer(GameObject product, string name, string price, string consumable, int amount, string sale, bool sale_offer)
    {
        // Each offer delivers a single consumable.
        add<IAPOffer>(product, "m_offer_name", name, "m_price", price, "m_consumable_names", new[] { consumable }, "m_consumable_amounts", new[] { amount },
            "m_sale_name", sale, "m_sale_offer", sale_offer);
    }

    // The prize wheel: its slots per machine (three coin slots, the gem jackpot, a prize), its info panels and the jackpot.
    static GameObject screen_prize_wheel()
    {
        GameObject screen = new GameObject("ScreenPrizeWheel");
        GameObject wheel = child(screen, "Wheel");
        // The Arcade layout: five slots in this order, each slot type once.
        ScreenPrizeWheel.Layout arcade = new ScreenPrizeWheel.Layout { m_slot_types = new[] { PrizeWheelSlotType.CurrencyLimited00,
            PrizeWheelSlotType.CurrencyLimited01, PrizeWheelSlotType.CurrencyLimited02, PrizeWheelSlotType.CurrencyPremium, PrizeWheelSlotType.PrizeOne } };
        // Each theme is filled by set without a constructor run. The prize slot uses the cupcake
        // widget, and every other slot uses Widgets/PrizeWheel<type>, for example
        // Widgets/PrizeWheelCurrencyPremium.
        arcade.m_slot_themes = Array.ConvertAll(arcade.m_slot_types, x => set((SlotPrizeWheel.VisualTheme)RuntimeHelpers.GetUninitializedObject(typeof(SlotPrizeWheel.VisualTheme)),
            "m_slot_type", x, "m_utility", 1, "m_widget_id", res(x == PrizeWheelSlotType.PrizeOne ? "Widgets/WidgetArcadeCupcake" : "Widgets/PrizeWheel" + x)));
        for (int i = 0; i < arcade.m_slot_types.Length; i++)
        {
            // One slot object for each slot type under the wheel.
            item<SlotPrizeWheel>(wheel, "Slot" + i);
        }
        GameObject jackpot = child(screen, "Jackpot");
        // The dismiss collider gets a UIEventTrigger, which the jackpot then finds with
        // GetComponentInChildren as its dismiss trigger.
        item<SphereCollider>(jackpot, "Dismiss").gameObject.AddComponent<UIEventTrigger>();
        // m_layouts holds null, null and the Arcade layout, so only the third position has slots.
        add<ScreenPrizeWheel>(screen, "m_wheel_transform", wheel.transform, "m_info_large", prize_wheel_info(screen, "InfoLarge"), "m_info_small",
            prize_wheel_info(screen, "InfoSmall"), "m_choreography_zoom_in", choreography(screen, "ZoomIn"), "m_choreography_zoom_out", choreography(screen, "ZoomOut"),
            "m_jackpot", add<WidgetJackpot>(jackpot, "m_trigger_dismiss", jackpot.GetComponentInChildren<UIEventTrigger>(), "m_tweens_show", new object[] { jackpot.AddComponent<TweenScale>() },
            "m_label_frame_delta", 0.1f),
            "m_layouts", new object[] { null, null, arcade }, "m_popup_wait", 1, "m_max_rotations", 2, "m_default_speed", 600, "m_min_delta", 1, "m_angle_requirement", 90, "m_friction_wind_down", 100);
        Resources.FillBlank(screen);
        return screen;
    }

    // The prize won on the wheel: it slams in (a choreography per star of rarity), then flips to its prize line.
    static GameObject popup_prize_wheel()
    {
        GameObject popup = new GameObject("PopupPrizeWheel");
        TweenScale slam = item<TweenScale>(popup, "Slam");
        for (int i = 0; i < 5; i++)
        {
            // The choreographies are children Star0 to Star4 of the slam object.
            choreography(slam.gameObject, "Star" + i);
        }
        item<WidgetClawDisplay>(popup, "ClawDisplay");
        add<PopupPrizeWheel>(popup, "m_tween_slam", slam, "m_tween_flip", item<TweenScale>(popup, "Flip"), "m_message", label(popup, "Message"));
        Resources.FillBlank(popup);
        return popup;
    }

    // The level-up popup: the slam of the level and the flip to its reward.
    static GameObject popup_level_up()
    {
        GameObject popup = new GameObject("PopupLevelUp");
        add<PopupLevelUp>(popup, "m_tween_flip", item<TweenScale>(popup, "Flip"), "m_tween_slam", item<TweenScale>(popup, "Slam"));
        Resources.FillBlank(popup);
        return popup;
    }

    // The mystery reward popup: the box flies in and opens on the reward.
    static GameObject popup_mystery_reward()
    {
        GameObject popup = new GameObject("PopupMysteryReward");
        add<PopupMysteryReward>(popup, "m_label_reward", label(popup, "Reward"), "m_choreography_box", choreography(popup, "Box"),
            "m_particle_systems_box", new object[] { item<ParticleSystem>(popup, "Sparkle") });
        Resources.FillBlank(popup);
        return popup;
    }

    static WidgetPrizeWheelInfo prize_wheel_info(GameObject screen, string name)
    {
        GameObject info = child(screen, name);
        return add<WidgetPrizeWheelInfo>(info, "m_tween_panel", info.AddComponent<TweenAlpha>());
    }

    static Choreography choreography(GameObject parent, string name)
    {
        GameObject go = child(parent, name);
        // All three of the path's points are at the origin.
        return add<Choreography>(go, "m_bezier", item<BezierPath>(go, "Path", "m_points", new object[] { Vector3.zero, Vector3.zero, Vector3.zero }));
    }

    static void machine(GameObject manager, MachineType type, int unlock_level, params object[] world_objects)
    {
        // The type's name gives the resource path, icon and display name; for the Arcade that is
        // Machines/Arcade/MachineLogic, the path registered earlier.
        item<Machine>(manager, type.ToString(), "m_type", type, "m_machine_resource_id", res("Machines/" + type + "/MachineLogic"), "m_icon_name", type.ToString(),
            "m_display_name", type.ToString(), "m_unlock_level", unlock_level, "m_rare_prize_minimum", LootPrizeRarity.Three, "m_default_world_object_data", world_objects);
    }

    // A prize or capsule lying on the machine's floor at (x, z).
    static WorldObjectSaveData placed(string id, float x, float z)
    {
        // The manager is chosen from the id alone: ArcadeCapsuleTickets contains Capsule and goes
        // to the capsule manager, ArcadeCupcake to the prize manager.
        return new WorldObjectSaveData { ID = id, Position = new Vector3(x, 0, z),
            Manager = id.Contains("Capsule") ? WorldObjectSaveData.ManagerType.Capsule : WorldObjectSaveData.ManagerType.Prize };
    }

    static void prize(GameObject manager, string name, LootPrizeRarity rarity)
    {
        // Values follow the rarity's numeric value: the sell value is twice it in tickets, the bin
        // reward five times it in XP, and the sort weight equals it.
        loot<LootPrize>(manager, "Arcade" + name, "m_display_name", name, "m_sort_weight", (int)rarity, "m_prize_line_type", PrizeLineType.LineA, "m_rarity", rarity,
            "m_sell_value", new PlayerResourceChangeData(PlayerResourceType.CurrencyPrimary, 2 * (int)rarity), "m_bonus_level_threshold_counts", new object[] { 1, 2, 3, 5, 8, 13 },
            "m_bin_rewards", new[] { new RewardResourceBin("Arcade" + name, new PlayerResourceChangeData(PlayerResourceType.XP, 5 * (int)rarity)) });
    }

    static T loot<T>(GameObject manager, string id, params object[] fields) where T : LootBase
    {
        GameObject go = child(manager, id);
        // Every loot object also carries a LootUtility with utility 1.
        add<LootUtility>(go, "m_utility", 1);
        // The common fields are set first and the caller's fields after, so a field given in both
        // keeps the caller's value. The resource path is the one the world_object prefabs are
        // registered at.
        return set(add<T>(go, "m_machine_type", MachineType.Arcade, "m_unique_id", id, "m_display_name", id, "m_resource_id", res("Loot/" + id + "/WorldObject")), fields);
    }

    static CapsuleLock capsule_lock(CapsuleType type, int unlock_level)
    {
        return set(new CapsuleLock(), "m_capsule_type", type, "m_unlock_level", unlock_level);
    }

    /// <summary>
    /// The widget path is Widgets/Boost&lt;type&gt;, for example Widgets/BoostMagnetClaw. Any extra
    /// fields are set after the common ones.
    /// </summary>
    static void boost<T>(GameObject manager, BoostType type, string name, float active, float inactive, params object[] fields) where T : Boost
    {
        set(item<T>(manager, type.ToString(), "m_type", type, "m_display_name", name, "m_widget_id", res("Widgets/Boost" + type), "m_utility", 1,
            "m_active_value", active, "m_inactive_value", inactive), fields);
    }

    // An offer of a boost for gems in the machine, for a minute.
    static BoostOffer boost_offer(BoostType type)
    {
        // Each boost offer has utility 1, a floor of 0.2, steps of 0.1 on accept and 0.05 on view,
        // and a duration of 60.
        return set(new BoostOffer(), "m_boost_type", type, "m_utility", 1, "m_utility_min", 0.2f, "m_utility_step_accept", 0.1f, "m_utility_step_view", 0.05f, "m_duration", 60);
    }

    static RewardGeneratorResourceScaling scaling(string id, PlayerResourceType type, int base_value)
    {
        // The level multiplier is a tenth of the base: base 20 gives 2, and base 5 gives 0.5. The
        // range 0.2 and ceiling multiple 5 are the same for every caller.
        return set(new RewardGeneratorResourceScaling(), "m_unique_id", id, "m_utility", 1, "m_type", type, "m_base_value", base_value,
            "m_level_multipilier", base_value / 10f, "m_value_range", 0.2f, "m_value_exponent", 1, "m_ceiling_multiple", 5);
    }

    static void objective(GameObject generator, string id, int amount)
    {
        // The skip cost is 5 gems, and the amount is the base value, with a level multiplier of
        // 0.5 and a ceiling multiple of 1.
        item<ObjectiveGeneratorAnyLootComponent>(generator, id, "m_generator", set(new ObjectiveGeneratorAnyLoot(), "m_unique_id", id, "m_utility", 1,
            "m_base_skip_cost", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 5), "m_base_value", amount, "m_level_multipilier", 0.5f,
            "m_value_range", 0.2f, "m_ceiling_multiple", 1));
    }

    // Repeatable missions paid in coins: any loot, or loot of the Arcade's sweets (for a second slot while the first collects any loot).
    static RepeatableMissionGenerator repeatable(GameObject manager, string id)
    {
        GameObject go = child(manager, id);
        // The first objective is 5 loot of any kind.
        objective(go, id + "Grab", 5);
        // A second objective: 3 loot from the Arcade's line A.
        item<ObjectiveGeneratorAnyLootFromPrizeLineComponent>(go, id + "Sweets", "m_generator", set(new ObjectiveGeneratorAnyLootFromPrizeLine(), "m_unique_id", id + "Sweets",
            "m_utility", 1, "m_base_skip_cost", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 5), "m_amount", 3, "m_machine_type", MachineType.Arcade,
            "m_prize_line_type", PrizeLineType.LineA));
        // The reward is paid in coins, scaling from 10.
        item<RewardGeneratorResourceScalingComponent>(go, id + "Reward", "m_generator", scaling(id + "Reward", PlayerResourceType.CurrencyLimited, 10));
        // The generator goes on the same object that holds its objective and reward children.
        return add<RepeatableMissionGenerator>(go, "m_unique_generator_id", id);
    }

    static RewardLevelResource level_reward(PlayerResourceType type, int base_value, float level_multiplier)
    {
        // The change data starts at 0, and the base value and multiplier are set after. The id is
        // LevelReward<type>, for example LevelRewardCurrencyPremium.
        return set(new RewardLevelResource("LevelReward" + type, PlayerResourceSource.LevelUpReward, new PlayerResourceChangeData(type, 0)),
            "m_base_value", base_value, "m_level_multiplier", level_multiplier);
    }

    static object category(float utility)
    {
        return make(typeof(SpawnLogic), "Category", "m_utility", utility);
    }

    // The HUD's bottom bar: the grab button, the claw and wheel alerts (a tween pair, the second on a sprite), the claws lock.
    static GameObject hud_bottom()
    {
        GameObject hud = new GameObject("HUDBottom");
        GameObject locked = child(hud, "ClawsLocked");
        label(locked, "Level");
        // Two alerts, each a tween pair from alert. The timer lifespan is 5; alerts come after 3
        // grabs and the flag clears after 5.
        add<HUDBottom>(hud, "m_display_claws_locked", locked, "m_tweens_alert_claw", alert(hud, "AlertClaw"), "m_tweens_alert_wheel", alert(hud, "AlertWheel"),
            "m_tween_timer_lifespan", 5, "m_grabs_to_alert", 3, "m_grabs_to_clear_flag", 5);
        // One boost widget for each of the three boost types, with a timer threshold of 10.
        foreach (BoostType type in new[] { BoostType.ResourceMultiplier, BoostType.MagnetClaw, BoostType.FastRope })
        {
            item<WidgetBoost>(hud, "Boost" + type, "m_default_boost_type", type, "m_timer_threshold", 10);
        }
        Resources.FillBlank(hud);
        return hud;
    }

    // The toaster holds its toasts: boost offer, cross promo, prize line, message and one for each mission slot.
    static GameObject toaster()
    {
        GameObject toaster = new GameObject("Toaster");
        GameObject background = child(toaster, "FadedBackground");
        background.AddComponent<TweenAlpha>();
        // The faded background starts inactive, with its tween and sprite already on it.
        background.SetActive(false);
        add<Toaster>(toaster, "m_faded_background", background.AddComponent<UISprite>());
        toast<ToastBoostOffer>(toaster, "ToastBoostOffer");
        toast<ToastCrossPromo>(toaster, "ToastCrossPromo");
        // The prize line toast gets its widget from prize_line_widget.
        prize_line_widget(toast<ToastPrizeLine>(toaster, "ToastPrizeLine"));
        toast<ToastMessage>(toaster, "ToastMessage");
        // One mission toast for each mission slot.
        toast_mission(toaster, "ToastMission0");
        toast_mission(toaster, "ToastMission1");
        Resources.FillBlank(toaster);
        return toaster;
    }

    // A toast slides in and out with its tween and shows for its wait duration.
    static T toast<T>(GameObject toaster, string name) where T : ToastBase
    {
        GameObject go = child(toaster, name);
        // Each toast's tween list holds a single TweenPosition on the toast, and it waits 3.
        return add<T>(go, "m_tweens", new object[] { go.AddComponent<TweenPosition>() }, "m_wait_duration", 3);
    }

    // A mission slot's toast (it shifts itself in): the objective's progress in words, its badge and progress tweens, and
    // beside them the progress step per player level that shows the progress (awake before the toast hides itself).
    static void toast_mission(GameObject toaster, string name)
    {
        GameObject toast = child(toaster, name);
        // The progress step per level: 0.1 at index 1, then a multiplier of 1 from index 2 to 50.
        IndexBasedFloat delta = add<IndexBasedFloat>(toast, "m_manual_definitions", new[] { make(typeof(IndexBasedFloat), "DefinitionManual", "m_index", 1, "m_value", 0.1f) },
            "m_multiplier_definitions", new[] { make(typeof(IndexBasedFloat), "DefinitionMultiplier", "m_start", 2, "m_end", 50, "m_multiplier", 1) });
        add<ToastMission>(toast, "m_widget_shifting_toast", toast.AddComponent<WidgetShifting>(), "m_tween_badge", item<TweenScale>(toast, "Badge"), "m_tween_progress", item<TweenScale>(toast, "Progress"),
            "m_label_progress", label(toast, "Label"), "m_progress_duration", 1, "m_fill_speed", 1, "m_progress_delta", delta);
    }

    // The prize line toast's widget: a slot for each prize of the line, a completion flyoff (a template, inactive) from each slot,
    // and the max level badge that pops in with its tween.
    static void prize_line_widget(ToastPrizeLine toast)
    {
        // The completion choreography is the Complete object itself, parent of the flyoffs.
        GameObject line = child(toast.gameObject, "m_widget_prize_line"), complete = child(line, "Complete");
        for (int i = 0; i < 3; i++)
        {
            // Three slots, as in the large prize line widget.
            prize_slot(line, "Prize" + i);
            GameObject flyoff = child(complete, "Flyoff" + i);
            set(flyoff.AddComponent<Choreography>(), "m_bezier", item<BezierPath>(flyoff, "Path", "m_points", new object[] { Vector3.zero, Vector3.up, Vector3.one },
                "m_duration", 0.5f));
            // Each flyoff is filled first and then left inactive as a template.
            flyoff.SetActive(false);
        }
        set(toast, "m_widget_prize_line", add<WidgetPrizeLine>(line, "m_complete_choreography", complete, "m_complete_glow_land", item<TweenScale>(line, "GlowLand"),
            "m_complete_glow_level", item<TweenScale>(line, "GlowLevel"), "m_max_level", item<TweenScale>(line, "MaxLevel").gameObject.AddComponent<UISprite>()));
    }

    // A prize's slot: its name, count and rarity.
    static void prize_slot(GameObject parent, string name)
    {
        GameObject slot = child(parent, name);
        // Each slot counts down at a 0.1 interval.
        add<WidgetPrize>(slot, "m_name_label", label(slot, "Name"), "m_count_label", label(slot, "Count"), "m_countdown_interval", 0.1f, "m_rarity", rarity(slot));
    }

    // A rarity: a star for each step of rarity, in a grid as wide as the rarity needs.
    static WidgetRarity rarity(GameObject parent)
    {
        GameObject rarity = child(parent, "Rarity"), stars = child(rarity, "Stars");
        stars.AddComponent<UIGrid>();
        // Five stars, the most a rarity shows.
        for (int j = 0; j < 5; j++)
        {
            item<UISprite>(stars, "Star" + j);
        }
        // Six cell widths indexed 0 to 5: 0 for the first, 40 for each of the others.
        return add<WidgetRarity>(rarity, "m_cell_widths", new object[] { 0, 40, 40, 40, 40, 40 });
    }

    static object[] alert(GameObject hud, string name)
    {
        GameObject go = child(hud, name);
        GameObject glow = child(go, "Glow");
        glow.AddComponent<UISprite>();
        // The pair's order is the scale on the alert object, then the alpha on its glow.
        return new object[] { go.AddComponent<TweenScale>(), glow.AddComponent<TweenAlpha>() };
    }

    // The rope hangs from its top (the Rope) by two links, the last holds the claw; the targeter reaches down to the floor.
    static void rope(GameObject world)
    {
        GameObject rope = child(world, "Rope");
        for (int i = 0; i < 2; i++)
        {
            GameObject link = child(rope, "Link" + i);
            // Link i hangs 0.5 × (i + 1) below the rope's top: Link0 at -0.5 and Link1 at -1.
            link.transform.localPosition = new Vector3(0, -0.5f * (i + 1), 0);
            // Kinematic bodies, each joined by a CharacterJoint.
            link.AddComponent<Rigidbody>().isKinematic = true;
            link.AddComponent<CharacterJoint>();
        }
        GameObject targeter = child(rope, "Targeter");
        // The targeter's layer is looked up by the name Targeter.
        targeter.layer = LayerMask.NameToLayer("Targeter");
        CapsuleCollider capsule = collider<CapsuleCollider>(targeter, new Vector3(0, -6, 0), 0.3f, true);
        // Centre -6 and height 12, along the capsule's default Y axis: the trigger spans from the
        // rope's origin down to -12.
        capsule.height = 12;
        add<Rope>(rope, "m_line_renderer", rope.AddComponent<LineRenderer>(), "m_targeter", capsule, "m_equalibrium_speed", 5, "m_joystick_horizontal_speed", 3,
            "m_horizontal_speed", 3, "m_vertical_speed", 3, "m_exit_speed", 3, "m_exit_distance", 5, "m_raise_delay", 0.3f, "m_resolve_distance", 0.01f,
            "m_min_raise_percent", 0.3f, "m_minimum_drop_distance", 0.5f, "m_acceleration_factor", 1, "m_wiggle_amount", 0.2f, "m_wiggle_duration", 0.1f,
            "m_wiggle_count", 2, "m_rope_halt_tolerance", 0.1f);
    }

    // The claw hangs at its origin; its body (layer Claw) reaches 1 down to the tips, where the grip detector and grip point are.
    static GameObject claw()
    {
        GameObject claw = new GameObject("ClawLogic");
        // The claw's layer is looked up by the name Claw.
        claw.layer = LayerMask.NameToLayer("Claw");
        claw.AddComponent<Rigidbody>();
        // Centre -0.5 and height 1, so the body spans from 0 down to -1.
        collider<CapsuleCollider>(claw, new Vector3(0, -0.5f, 0), 0.3f, false).height = 1;
        AnimationClip close = new AnimationClip { name = "ClawClose", length = 1 };
        Animation animation = claw.AddComponent<Animation>();
        // The one close clip, 1 long, is both the animation's default clip and the clip ClawLogic
        // receives as its close clip.
        animation.clip = close;
        GameObject grip = child(claw, "GripDetector");
        grip.layer = LayerMask.NameToLayer("GripDetector");
        // The grip detector sits at -1, the lower end of the body, as a trigger sphere of radius
        // 0.75.
        grip.transform.localPosition = new Vector3(0, -1, 0);
        collider<SphereCollider>(grip, Vector3.zero, 0.75f, true);
        // The rope attaches to the claw's own transform, and the grip assist position is the
        // detector's transform.
        add<ClawLogic>(claw, "m_grip_detector", grip.AddComponent<ClawGripDetector>(), "m_rope_attach", claw.transform, "m_animation", animation,
            "m_close_clip", close, "m_grip_assist_position", grip.transform, "m_close_delay", 0.1f, "m_close_speed", 2, "m_open_speed", 2, "m_slip_speed", 1,
            "m_slip_open_min", 0.5f, "m_min_open", 0, "m_max_close", 1, "m_distance_modifier", 0.5f, "m_respond_to_slip_delay", 0.5f,
            "m_instant_collect_fx_prefab", fx("InstantCollectFx"));
        Resources.FillBlank(claw);
        return claw;
    }

    // The Arcade: prizes lie on the floor (y 0) of a 10 x 10 area, the bin takes its near left corner, the rope moves at height 6;
    // the floor halts the lowering claw and holds up what lies on it; the bin's mouth, just above it, takes in what falls there.
    static GameObject machine_logic()
    {
        GameObject machine = new GameObject("MachineLogic");
        GameObject floor = child(machine, "Floor");
        floor.transform.localPosition = new Vector3(0, -0.5f, 0);
        // The floor is 10 wide and 10 deep, matching the 10 × 10 area.
        floor.transform.localScale = new Vector3(10, 1.5f, 10);
        collider<CapsuleCollider>(floor, Vector3.zero, 0.5f, true).height = 1;
        // The same shape twice: the first collider is a trigger and the second is solid.
        collider<CapsuleCollider>(floor, Vector3.zero, 0.5f, false).height = 1;
        add<RopeHaltTrigger>(floor, "m_target_layer_name", "Claw");
        GameObject bin = child(machine, "Bin");
        // The bin is 1 up at x = -4 and z = -4.
        bin.transform.localPosition = new Vector3(-4, 1, -4);
        bin.transform.localScale = new Vector3(2, 0.5f, 2);
        collider<CapsuleCollider>(bin, Vector3.zero, 0.5f, true).height = 1;
        bin.AddComponent<WorldObjectAcquisitionBin>();
        GameObject spawn = child(machine, "SpawnArea");
        // The bin area, 2 × 2 around (-4, -4), matches the bin's x, z and scale. The tutorial spot
        // is at (2, 0, 2).
        add<SpawnArea>(spawn, "m_machine_area", new SpawnAreaData(), "m_bin_area", set(new SpawnAreaData(), "m_width", 2, "m_height", 2,
            "m_center_position", new Vector2(-4, -4)), "m_tutorial_position", at(spawn, "Tutorial", new Vector3(2, 0, 2)));
        // All rope limits are at height 6: the bin at (-3, 6, -3), and the corners at (5, 6, 5)
        // and (-4, 6, -4).
        add<MachineLogic>(machine, "m_item_collected_fx", fx("CollectedFx"), "m_rare_item_collected_fx", fx("RareCollectedFx"),
            "m_spawn_area", spawn.GetComponent<SpawnArea>(), "m_rope_limit_bin", at(machine, "RopeLimitBin", new Vector3(-3, 6, -3)),
            "m_rope_limit_far_upper_right", at(machine, "RopeLimitFarUpperRight", new Vector3(5, 6, 5)),
            "m_rope_limit_near_lower_left", at(machine, "RopeLimitNearLowerLeft", new Vector3(-4, 6, -4)));
        Resources.FillBlank(machine);
        return machine;
    }

    // A prize or capsule: a ball on the WorldObject layer with a body (of a mass that the explosion's forces lob to the
    // bin through the game's drag), a mesh and the look it takes when targeted.
    static GameObject world_object(string name)
    {
        GameObject go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("WorldObject");
        go.AddComponent<SphereCollider>();
        // Every world object has a mass of 4.
        go.AddComponent<Rigidbody>().mass = 4;
        // The mesh gets a material with a null shader, and the targeted look is a second such
        // material.
        child(go, "Mesh").AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) };
        add<WorldObject>(go, "m_targeted_material", new Material((Shader)null));
        return go;
    }

    // A particle effect prefab (an asset: nothing plays until the game instantiates it).
    static GameObject fx(string name)
    {
        // Saves the flag and restores it afterward, so a call inside the asset span leaves it set
        // and a call outside leaves it cleared.
        bool building = PlayerLoop.BuildingAssets;
        PlayerLoop.BuildingAssets = true;
        GameObject go = new GameObject(name);
        // The particle system's duration is 1.
        go.AddComponent<ParticleSystem>().duration = 1;
        PlayerLoop.BuildingAssets = building;
        return go;
    }

    // The tornado the power sets loose (an asset): a trigger capsule that pulls in the objects it touches, hardest at its centre.
    static GameObject tornado()
    {
        bool building = PlayerLoop.BuildingAssets;
        PlayerLoop.BuildingAssets = true;
        GameObject go = new GameObject("Tornado");
        set(collider<CapsuleCollider>(go, Vector3.zero, 0.5f, true), "m_height", 2f);
        // Keys (0, 1) and (1, 0), each with slope -1: a straight fall across the radius.
        add<EffectTornado>(go, "m_force_curve", new AnimationCurve(new Keyframe(0, 1, -1, -1), new Keyframe(1, 0, -1, -1)));
        PlayerLoop.BuildingAssets = building;
        return go;
    }

    static T collider<T>(GameObject go, Vector3 center, float radius, bool trigger) where T : Collider
    {
        // isTrigger is set as a property, while centre and radius are set by name as m_center and
        // m_radius, the names used for both CapsuleCollider and SphereCollider here.
        T collider = go.AddComponent<T>();
        collider.isTrigger = trigger;
        return set(collider, "m_center", center, "m_radius", radius);
    }

    static Transform at(GameObject parent, string name, Vector3 position)
    {
        Transform transform = child(parent, name).transform;
        // The position is local to the parent.
        transform.localPosition = position;
        return transform;
    }

    // Scene building blocks.
    static GameObject root(string name)
    {
        GameObject go = new GameObject(name);
        // Inactive from creation, so nothing under it wakes before activate.
        go.SetActive(false);
        s_roots.Add(go);
        return go;
    }

    static GameObject ui_root(string name)
    {
        GameObject ui = root(name);
        // A UIRoot with a Camera child that carries both Camera and UICamera.
        ui.AddComponent<UIRoot>();
        GameObject camera = child(ui, "Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        return ui;
    }

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Parented through the transform, which keeps the child under the given root.
        go.transform.parent = parent.transform;
        return go;
    }

    static T add<T>(GameObject go, params object[] fields) where T : Component
    {
        // AddComponent, then set with the name and value pairs. The component is returned so calls
        // can nest inside other field lists.
        return set(go.AddComponent<T>(), fields);
    }

    static T item<T>(GameObject parent, string name, params object[] fields) where T : Component
    {
        // Creates a named child of the parent and adds the component on that child.
        return add<T>(child(parent, name), fields);
    }

    static UILabel label(GameObject parent, string name)
    {
        // A label on a new named child.
        return child(parent, name).AddComponent<UILabel>();
    }

    // A resource id for a path in ResourceRecords; Resources.Load gives what is registered there or a blank prefab.
    static ResourceID res(string path)
    {
        s_paths.Add(path);
        // The id is the count after adding, so the first path gets 1, matching the records built
        // in build_main.
        return set(new ResourceID(), "m_id", s_paths.Count);
    }

    static void activate()
    {
        // Fills every root in a first pass, then activates them in a second pass in the order they
        // were made, so no root wakes while another is still unfilled.
        s_roots.ForEach(Resources.FillBlank);
        s_roots.ForEach(x => x.SetActive(true));
    }
}
