// The two scenes as the Unity editor saved them (the input of a run): the loading scene, and the main scene with
// its managers, UI roots, prefab references, resource records and a small sample of content. Every root is built
// inactive and filled before it wakes, as Unity deserializes a whole scene before Awake; prefabs are built as assets
// and registered with Resources. Fields the sample leaves unset get Resources.FillBlank's blank values.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Program;

static class MainScene
{
    public const string LOADING = "LoadingScene";
    public const string MAIN = "MainScene";

    static List<GameObject> s_roots;
    static List<string> s_paths;

    public static void register()
    {
        Application.RegisterScene(LOADING, build_loading);
        Application.RegisterScene(MAIN, build_main);
    }

    static void build_loading()
    {
        s_roots = new List<GameObject>();
        GameObject ui = ui_root("UI Root");
        add<LoadingSceneLogic>(ui, "m_scene_name", MAIN, "m_label_hints", label(ui, "Hints"), "m_change_delay", 3,
            "m_advertiser_id_timeout", 2, "m_leanplum_start_timeout", 2, "m_leanplum_download_timeout", 2);
        activate();
    }

    static void build_main()
    {
        s_roots = new List<GameObject>();
        s_paths = new List<string>();

        GameObject camera = root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        add<Main>(root("Main"));
        add<ResourceManager>(root("ResourceManager"));
        add<InputHandler>(root("InputHandler"));

        GameObject ui = ui_root("UI Root");
        GameObject loading = child(ui, "Loading");
        add<UIManager>(ui, "m_hud_root", child(ui, "HUD").transform, "m_loading", loading, "m_loading_label", label(loading, "Label"));
        add<ScreenManager>(ui, "m_screens_root", child(ui, "Screens").transform);
        GameObject fade = child(ui, "FadeBackground");
        add<PopupManager>(ui, "m_popups_root", child(ui, "Popups").transform, "m_web_redirect_timeout", 10,
            "m_tween_fade_background_show", fade.AddComponent<TweenAlpha>(), "m_tween_fade_background_dismiss", fade.AddComponent<TweenAlpha>());
        add<TutorialManager>(ui, "m_tutorials_root", child(ui, "Tutorials").transform, "m_light_intensity_rate", 1,
            "m_light_intensity_max", 1, "m_default_target_duration", 2);
        GameObject flyoffs = child(ui, "Flyoffs");
        add<FlyoffManager>(ui, "m_panel_transform_popups", child(flyoffs, "Popups").transform, "m_panel_transform_screens",
            child(flyoffs, "Screens").transform, "m_panel_transform_world", child(flyoffs, "World").transform,
            "m_spawn_delay", 0.05f, "m_count_exponent", 0.5f, "m_count_max", 10, "m_count_linear_cap", 5, "m_total_resource_max", 20);
        UIPrefabReferences references = add<UIPrefabReferences>(ui);
        foreach (FieldInfo field in typeof(UIPrefabReferences).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType != typeof(ResourceID)) continue;
            // each prefab lies at UI/<the class the field maps to>, as UIPrefabReferences.validate expects
            string name = field.Name.Substring(2).Replace("_", "");
            Type type = name == "popupcrosspromo" ? typeof(PopupXPromo) : name == "widgetreward" ? typeof(WidgetRewardIcon)
                : Array.Find(typeof(UIBase).Assembly.GetTypes(), x => !x.IsNested && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            field.SetValue(references, res("UI/" + type.Name));
        }
        PlayerLoop.BuildingAssets = true;
        Resources.Register("UI/HUDTop", hud_top());
        Resources.Register("UI/ScreenMachines", screen_machines());
        Joystick joystick = add<Joystick>(new GameObject("Joystick"));
        Resources.FillBlank(joystick.gameObject);
        PlayerLoop.BuildingAssets = false;

        // the player and the content
        add<Player>(root("Player"), "m_level_cap", 50, "m_round_multiple", 5,
            "m_manual_definitions", new[] { make(typeof(Player), "LevelDefinitionManual", "m_level", 1, "m_xp_requirement", 100) },
            "m_multiplier_definitions", new[] { make(typeof(Player), "LevelDefinitionMultiplier", "m_level_start", 2, "m_level_end", 50, "m_xp_multiplier", 1.2f) });

        GameObject resources = root("PlayerResourceManager");
        add<PlayerResourceManager>(resources);
        item<PlayerResourceCurrencyLimited>(resources, "Coins", "m_type", PlayerResourceType.CurrencyLimited, "m_save_key_id", "CurrencyLimited",
            "m_starting_amount", 100, "m_collection_amount_base", 50, "m_maturity_time_minutes", 240);
        item<PlayerResource>(resources, "Tickets", "m_type", PlayerResourceType.CurrencyPrimary, "m_save_key_id", "CurrencyPrimary");
        item<PlayerResourcePremium>(resources, "Gems", "m_type", PlayerResourceType.CurrencyPremium, "m_save_key_id", "CurrencyPremium", "m_starting_amount", 5);
        item<PlayerResource>(resources, "Spins", "m_type", PlayerResourceType.PrizeWheelSpin, "m_save_key_id", "PrizeWheelSpin", "m_starting_amount", 1);
        item<PlayerResourceXP>(resources, "XP", "m_type", PlayerResourceType.XP, "m_save_key_id", "XP");

        GameObject machines = root("MachineManager");
        add<MachineManager>(machines);
        machine(machines, MachineType.Arcade, 1);
        machine(machines, MachineType.Boardwalk, 18);

        GameObject lines = root("PrizeLineManager");
        add<PrizeLineManager>(lines);
        item<PrizeLine>(lines, "ArcadeSweets", "m_machine_type", MachineType.Arcade, "m_prize_line_type", PrizeLineType.LineA, "m_bonus_type",
            PrizeLineBonusType.AcquisitionResourcePrimary, "m_icon_name", "PrizeLineSweets", "m_display_name", "Sweets", "m_display_name_singular", "Sweet");
        GameObject prizes = root("PrizeManager");
        add<PrizeManager>(prizes);
        prize(prizes, "Cupcake", LootPrizeRarity.One);
        prize(prizes, "Donut", LootPrizeRarity.Two);
        prize(prizes, "Lollipop", LootPrizeRarity.Three);

        GameObject capsules = root("CapsuleManager");
        add<CapsuleManager>(capsules, "m_capsule_locks", new[] { capsule_lock(CapsuleType.Claw, 5), capsule_lock(CapsuleType.Boost, 3), capsule_lock(CapsuleType.Resource, 0) });
        loot<LootCapsuleResource>(capsules, "ArcadeCapsuleTickets", "m_local_lock", capsule_lock(CapsuleType.Resource, 0), "m_icon_name", "CapsuleResource",
            "m_reward_generator", set(new RewardGeneratorResourceCapsule(), "m_unique_id", "ArcadeCapsuleTickets", "m_type", PlayerResourceType.CurrencyPrimary, "m_min_amount", 5, "m_max_amount", 10));
        loot<LootCapsuleBoost>(capsules, "ArcadeCapsuleMagnet", "m_local_lock", capsule_lock(CapsuleType.Boost, 0), "m_icon_name", "CapsuleBoost",
            "m_acquisition_boost_type", BoostType.MagnetClaw);

        GameObject boosts = root("BoostManager");
        add<BoostManager>(boosts, "m_expiring_threshold", 10, "m_expired_step", 30, "m_expires_until_step", 3, "m_max_active_boosts", 2,
            "m_offers", new[] { set(new BoostOffer(), "m_boost_type", BoostType.ResourceMultiplier, "m_utility", 1, "m_utility_min", 0.2f,
                "m_utility_step_accept", 0.1f, "m_utility_step_view", 0.05f, "m_duration", 10) });
        boost<BoostResourceMultiplier>(boosts, BoostType.ResourceMultiplier, "Double Rewards", 2, 1);
        boost<BoostMagnetClaw>(boosts, BoostType.MagnetClaw, "Magnet Claw", 1, 0, "m_magnet_strength", 5);
        boost<Boost>(boosts, BoostType.FastRope, "Fast Rope", 2, 1);

        GameObject powers = root("PowerManager");
        add<PowerManager>(powers);
        item<PowerExplosion>(powers, "Explosion", "m_display_name", "Explosive Grabs", "m_num_chain_rolls", 2, "m_chain_base_chance", 0.2f);
        item<PowerTornado>(powers, "Tornado", "m_display_name", "Tornado", "m_duration_base", 5, "m_duration_level_multiplier", 1, "m_duration_level_exponent", 1);

        GameObject products = root("ProductManager");
        add<ProductManager>(products);
        item<ProductStandardBoost>(products, "DoubleRewards", "m_widget_id", res("Widgets/ProductDoubleRewards"), "m_display_name", "Double Rewards",
            "m_sort_weight", 1, "m_price", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 20), "m_boost_type", BoostType.ResourceMultiplier);
        item<ProductStandardCurrencyLimited>(products, "BagOfCoins", "m_widget_id", res("Widgets/ProductBagOfCoins"), "m_display_name", "Bag of Coins",
            "m_sort_weight", 1, "m_price", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 10),
            "m_variant", ProductStandardCurrencyLimited.Variant.One, "m_collection_base_amount", 100, "m_round_multiple", 5);
        item<ProductIAPCurrencyPremium>(products, "PileOfGems", "m_widget_id", res("Widgets/ProductPileOfGems"), "m_display_name", "Pile of Gems",
            "m_sort_weight", 1, "m_variant", ProductIAPCurrencyPremium.Variant.One);

        add<LoginRewardManager>(root("LoginRewardManager"), "m_min_player_level", 2, "m_login_reward_slots", new[] {
            set(new LoginRewardSlot(), "m_reward_generator", scaling("LoginDay1", PlayerResourceType.CurrencyLimited, 20)),
            set(new LoginRewardSlot(), "m_reward_generator", scaling("LoginDay2", PlayerResourceType.CurrencyPrimary, 30)),
            set(new LoginRewardSlot(), "m_reward_generator", scaling("LoginDay3", PlayerResourceType.CurrencyPremium, 5)) });

        GameObject missions = root("MissionManager");
        GameObject first = child(missions, "FirstMission");
        add<LinearMissionGenerator>(first, "m_unique_generator_id", "FirstMission", "m_mission_assistance_grab_threshold", 5, "m_mission_assistance_spawn_max", 1);
        objective(first, "FirstMissionGrab", 3);
        item<RewardGeneratorResourceScalingComponent>(first, "FirstMissionReward", "m_generator", scaling("FirstMissionReward", PlayerResourceType.CurrencyPrimary, 20));
        add<MissionManager>(missions, "m_slots", new[] { set(new MissionSlot(), "m_unlock_level", 2), set(new MissionSlot(), "m_unlock_level", 4) },
            "m_priority_repeatable_mission_generator", repeatable(missions, "PriorityRepeatable"), "m_repeatable_mission_generator", repeatable(missions, "Repeatable"));

        add<LevelRewardManager>(root("LevelRewardManager"), "m_looping_level_rewards", new[] { level_reward(PlayerResourceType.CurrencyLimited, 0, 0),
            level_reward(PlayerResourceType.CurrencyPrimary, 10, 2), level_reward(PlayerResourceType.CurrencyPremium, 2, 0.5f) });
        add<BonusManager>(root("BonusManager"), "m_facebook_friend_bonuses",
            new[] { set(new FacebookFriendBonus(), "m_friends_per_tier", 5, "m_currency_limited_bonus_percent_per_tier", 0.1f) });
        add<ClawInventory>(root("ClawInventory"), "m_default_claw", set(new ClawSaveData(), "m_instance_id", 1, "m_resource_definition_id", "ClawBasic",
            "m_display_name", "Basic Claw", "m_attributes", new[] { new ClawAttribute(ClawBonusType.PlayerResourceRandom) { PointLimit = 3 } }));
        add<SocialManager>(root("SocialManager"), "m_facebook_login_reward", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 10),
            "m_share_claw_max_level", 5, "m_share_level_up", 5);
        add<AdManager>(root("AdManager"), "m_idle_interstitial_threshold_seconds", 120, "m_game_start_interstitial_delay_seconds", 5);
        GameObject sound = root("SoundManager");
        add<SoundManager>(sound, "m_music_source", child(sound, "Music").AddComponent<AudioSource>(), "m_node_audio_sources_looping", child(sound, "Looping"),
            "m_node_audio_sources_standard", child(sound, "Standard"), "m_music_fade_in_duration", 1, "m_music_fade_out_duration", 1, "m_music_ducked_modifier", 0.3f,
            "m_music_ducking_duration", 0.5f, "m_music_lifting_duration", 0.5f);
        add<GameMetrics>(root("GameMetrics"));
        add<GameNotificationManager>(root("GameNotificationManager"), "m_blackout_period_start_hour", 22, "m_blackout_period_end_hour", 8);
        add<SaleManager>(root("SaleManager"));
        add<PrizeWheelLogic>(root("PrizeWheelLogic"), "m_currency_limited_multiple", 5, "m_currency_limited_min_reward", 10,
            "m_currency_limited_modifier_00", 1, "m_currency_limited_modifier_01", 0.5f, "m_currency_limited_modifier_02", 0.25f);
        GameObject automation = root("ClawAutomation");
        add<ClawAutomation>(automation, "m_delay_popup_dismiss", 1, "m_delay_screen_dismiss", 1, "m_delay_tutorial_dismiss", 1,
            "m_currency_limited_percent_check", 0.5f);
        add<ClawCheats>(automation);

        // the world the claw plays in
        GameObject world = root("World");
        add<LightForWorld>(world);
        add<Rope>(child(world, "Rope"));
        GameObject claws = child(world, "ClawManager");
        add<ClawManager>(claws);
        item<ClawResourceDefinition>(claws, "ClawBasic", "m_utility", 1, "m_unique_id", "ClawBasic", "m_resource_id", res("Claws/ClawBasic/ClawLogic"),
            "m_widget_id", res("Widgets/ClawBasic"));
        add<ClawHelper>(world, "m_num_attributes_min", 1, "m_num_attributes_max", 3, "m_attribute_points_per_level", 1, "m_attribute_point_limit_min", 3,
            "m_attribute_point_limit_max", 10, "m_slot_point_cost", 1, "m_generation_machine_limits", new[] { make(typeof(ClawHelper), "GenerationMachineLimit",
            "m_machine_type", MachineType.Arcade, "m_attribute_points_limit_min", 3, "m_attribute_points_limit_max", 6) });
        add<JoystickManager>(world, "m_joystick_prefabs", new[] { joystick });
        GameObject factory = child(world, "WorldObjectFactory");
        add<SpawnLogic>(factory, "m_prizes", make(typeof(SpawnLogic), "PrizeCategory", "m_utility", 1, "m_utility_low_prize_to_capsule_ratio", 0.5f,
            "m_low_prize_to_capsule_ratio_threshold", 2), "m_capsules", category(0.3f), "m_boosts", category(0.1f), "m_claws", category(0.05f), "m_resources", category(0.2f));
        add<WorldObjectFactory>(factory, "m_population_capsule_value", 1, "m_population_prize_value", 1, "m_population_spawn_threshold", 12,
            "m_spawn_wave_min", 1, "m_spawn_wave_max", 3, "m_spawn_wave_interval", 5);

        Type meta = typeof(ResourceRecords).GetNestedType("ResourceMetaData", BindingFlags.NonPublic);
        object[] records = new object[s_paths.Count];
        for (int i = 0; i < records.Length; i++)
        {
            records[i] = Activator.CreateInstance(meta, i + 1, s_paths[i], "prefab");
        }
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
        GameObject level = resource_widget(hud, "Level", PlayerResourceType.XP);
        set(level.GetComponent<WidgetPlayerResource>(), "m_label_level", label(level, "Level"));
        Resources.FillBlank(hud);
        return hud;
    }

    static GameObject resource_widget(GameObject hud, string name, PlayerResourceType type)
    {
        GameObject widget = child(hud, name);
        add<WidgetPlayerResource>(widget, "m_resource_type", type, "m_label", label(widget, "Amount"), "m_impact_tween", item<TweenScale>(widget, "Impact"),
            "m_frame_delta", 0.1f);
        return widget;
    }

    // The first screen: a scroll view with a widget for each machine.
    static GameObject screen_machines()
    {
        GameObject screen = new GameObject("ScreenMachines");
        GameObject view = child(screen, "ScrollView");
        view.AddComponent<UIPanel>();
        add<ScreenMachines>(screen, "m_scroll_view", view.AddComponent<UIScrollView>());
        GameObject grid = child(view, "Grid");
        grid.AddComponent<UIGrid>().cellWidth = 400;
        for (int i = 0; i < 2; i++)
        {
            GameObject widget = child(grid, "Machine" + i);
            add<WidgetMachine>(widget, "m_label_locked", label(widget, "Locked"), "m_label_prize_lines", label(widget, "PrizeLines"),
                "m_label_character", label(widget, "Character"));
        }
        Resources.FillBlank(screen);
        return screen;
    }

    static void machine(GameObject manager, MachineType type, int unlock_level)
    {
        item<Machine>(manager, type.ToString(), "m_type", type, "m_machine_resource_id", res("Machines/" + type + "/MachineLogic"), "m_icon_name", type.ToString(),
            "m_display_name", type.ToString(), "m_unlock_level", unlock_level, "m_rare_prize_minimum", LootPrizeRarity.Three, "m_default_world_object_data", new object[0]);
    }

    static void prize(GameObject manager, string name, LootPrizeRarity rarity)
    {
        loot<LootPrize>(manager, "Arcade" + name, "m_display_name", name, "m_sort_weight", (int)rarity, "m_prize_line_type", PrizeLineType.LineA, "m_rarity", rarity,
            "m_sell_value", new PlayerResourceChangeData(PlayerResourceType.CurrencyPrimary, 2 * (int)rarity), "m_bonus_level_threshold_counts", new object[] { 1, 2, 3, 5, 8, 13 },
            "m_bin_rewards", new[] { new RewardResourceBin("Arcade" + name, new PlayerResourceChangeData(PlayerResourceType.XP, 5 * (int)rarity)) });
    }

    static T loot<T>(GameObject manager, string id, params object[] fields) where T : LootBase
    {
        GameObject go = child(manager, id);
        add<LootUtility>(go, "m_utility", 1);
        return set(add<T>(go, "m_machine_type", MachineType.Arcade, "m_unique_id", id, "m_display_name", id, "m_resource_id", res("Loot/" + id + "/WorldObject")), fields);
    }

    static CapsuleLock capsule_lock(CapsuleType type, int unlock_level)
    {
        return set(new CapsuleLock(), "m_capsule_type", type, "m_unlock_level", unlock_level);
    }

    static void boost<T>(GameObject manager, BoostType type, string name, float active, float inactive, params object[] fields) where T : Boost
    {
        set(item<T>(manager, type.ToString(), "m_type", type, "m_display_name", name, "m_widget_id", res("Widgets/Boost" + type), "m_utility", 1,
            "m_active_value", active, "m_inactive_value", inactive), fields);
    }

    static RewardGeneratorResourceScaling scaling(string id, PlayerResourceType type, int base_value)
    {
        return set(new RewardGeneratorResourceScaling(), "m_unique_id", id, "m_utility", 1, "m_type", type, "m_base_value", base_value,
            "m_level_multipilier", base_value / 10f, "m_value_range", 0.2f, "m_value_exponent", 1, "m_ceiling_multiple", 5);
    }

    static void objective(GameObject generator, string id, int amount)
    {
        item<ObjectiveGeneratorAnyLootComponent>(generator, id, "m_generator", set(new ObjectiveGeneratorAnyLoot(), "m_unique_id", id, "m_utility", 1,
            "m_base_skip_cost", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 5), "m_base_value", amount, "m_level_multipilier", 0.5f,
            "m_value_range", 0.2f, "m_ceiling_multiple", 1));
    }

    static RepeatableMissionGenerator repeatable(GameObject manager, string id)
    {
        GameObject go = child(manager, id);
        objective(go, id + "Grab", 5);
        item<RewardGeneratorResourceScalingComponent>(go, id + "Reward", "m_generator", scaling(id + "Reward", PlayerResourceType.CurrencyLimited, 10));
        return add<RepeatableMissionGenerator>(go, "m_unique_generator_id", id);
    }

    static RewardLevelResource level_reward(PlayerResourceType type, int base_value, float level_multiplier)
    {
        return set(new RewardLevelResource("LevelReward" + type, PlayerResourceSource.LevelUpReward, new PlayerResourceChangeData(type, 0)),
            "m_base_value", base_value, "m_level_multiplier", level_multiplier);
    }

    static object category(float utility)
    {
        return make(typeof(SpawnLogic), "Category", "m_utility", utility);
    }

    // Scene building blocks.
    static GameObject root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        s_roots.Add(go);
        return go;
    }

    static GameObject ui_root(string name)
    {
        GameObject ui = root(name);
        ui.AddComponent<UIRoot>();
        GameObject camera = child(ui, "Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        return ui;
    }

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static T add<T>(GameObject go, params object[] fields) where T : Component
    {
        return set(go.AddComponent<T>(), fields);
    }

    static T item<T>(GameObject parent, string name, params object[] fields) where T : Component
    {
        return add<T>(child(parent, name), fields);
    }

    static UILabel label(GameObject parent, string name)
    {
        return child(parent, name).AddComponent<UILabel>();
    }

    // A resource id for a path in ResourceRecords; Resources.Load gives what is registered there or a blank prefab.
    static ResourceID res(string path)
    {
        s_paths.Add(path);
        return set(new ResourceID(), "m_id", s_paths.Count);
    }

    static void activate()
    {
        s_roots.ForEach(Resources.FillBlank);
        s_roots.ForEach(x => x.SetActive(true));
    }
}
