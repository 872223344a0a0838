/*
 * Every counter is an int under "Statistics::<name>" in SaveSystem; get reads it and add raises
 * it, and TotalBoostTime is the one float. on_setup subscribes the listeners to game events, so
 * counts grow only after it has run. Because the handlers are added with +=, a second call would
 * count each event twice.
 */
using System;

// Counters of the player's play, kept in SaveSystem (so saved with the game state) and counted from the game's events.
public static class Statistics
{
    /// <summary>
    /// Prefix for every key, so NumClawSold lives at Statistics::NumClawSold.
    /// </summary>
    private const string SAVE_KEY = "Statistics::";

    /// <summary>
    /// Receives the change, not the new total.
    /// </summary>
    public static event Action<int> on_grab_attempts_changed_event;

    public static int NumGrabAttempts
    {
        get { return get("NumGrabAttempts"); }
        set
        {
            // The old value is read before the write, so setting 4 to 5 raises +1, and setting the
            // same value raises 0.
            int delta = value - NumGrabAttempts;
            SaveSystem.set_int(SAVE_KEY + "NumGrabAttempts", value);
            if (on_grab_attempts_changed_event != null)
            {
                on_grab_attempts_changed_event(delta);
            }
        }
    }

    /// <summary>
    /// A name that was never counted reads 0.
    /// </summary>
    public static int TotalGrabsDepletedCount { get { return get("TotalGrabsDepletedCount"); } }
    public static int NumPrizeWheelSpinAttempts { get { return get("NumPrizeWheelSpinAttempts"); } }
    public static int NumCurrencyLimitedCollected { get { return get("NumCurrencyLimitedCollected"); } }
    public static int NumLootAquired { get { return get("NumLootAquired"); } }
    public static int NumLootPrizeAquired { get { return get("NumLootPrizeAquired"); } }
    public static int NumLootCapsuleAquired { get { return get("NumLootCapsuleAquired"); } }
    public static int NumLootCapsuleClawAquired { get { return get("NumLootCapsuleClawAquired"); } }
    public static int NumLootCapsuleBoostAcquired { get { return get("NumLootCapsuleBoostAcquired"); } }
    public static int NumLootCapsuleResourceAcquired { get { return get("NumLootCapsuleResourceAcquired"); } }
    public static int NumLootCapsuleMysteryRewardAcquired { get { return get("NumLootCapsuleMysteryRewardAcquired"); } }
    public static int NumMissionsCompleted { get { return get("NumMissionsCompleted"); } }
    public static int NumClawSold { get { return get("NumClawSold"); } }
    public static int NumClawUpgrades { get { return get("NumClawUpgrades"); } }
    public static int NumClawBonusActivated { get { return get("NumClawBonusActivated"); } }
    public static int NumClawBonusUniqueActivated { get { return get("NumClawBonusUniqueActivated"); } }
    public static int NumLoginRewardFinal { get { return get("NumLoginRewardFinal"); } }
    /// <summary>
    /// This counter has no add of its own; on_boost_activated_listener rewrites it.
    /// </summary>
    public static float TotalBoostTime { get { return SaveSystem.get_float(SAVE_KEY + "TotalBoostTime", 0f); } }

    /// <summary>
    /// Per-enum counters append the value's name, forming keys such as Acquired::&lt;type&gt;,
    /// which match the keys the listeners add to.
    /// </summary>
    public static int get_num_acquired(PlayerResourceType type) { return get("Acquired::" + type); }
    public static int get_num_acquired(LootPrizeRarity rarity) { return get("PrizesAcquired::" + rarity); }
    public static int get_num_activated(ClawBonusType type) { return get("Activated::" + type); }
    public static int get_boosts_collected_count(BoostType type) { return get("BoostsCollected::" + type); }
    public static int get_boosts_purchased_count(BoostType type) { return get("BoostsPurchased::" + type); }

    public static void on_setup()
    {
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;
        // These lambdas ignore the event arguments and add one each.
        PlayerResourceCurrencyLimited.on_currency_limted_collected_event += amount => add("NumCurrencyLimitedCollected");
        LootBase.on_loot_acquired_event += on_loot_acquired_listener;
        Mission.on_mission_complete_event += (mission, force_skipped) => add("NumMissionsCompleted");
        ClawInventory.on_claw_sold_event += data => add("NumClawSold");
        ClawSaveData.on_claw_upgraded_event += (data, attributes) => add("NumClawUpgrades");
        ClawBonusBase.on_claw_proc_event += on_claw_proc_listener;
        LoginRewardManager.on_login_reward_event += on_login_reward_listener;
        Boost.on_boost_activated_event += on_boost_activated_listener;
    }

    private static int get(string name)
    {
        return SaveSystem.get_int(SAVE_KEY + name, 0);
    }

    private static void add(string name, int amount = 1)
    {
        // Read-modify-write in memory: 3 plus an amount of 2 stores 5, kept only once SaveSystem
        // saves.
        SaveSystem.set_int(SAVE_KEY + name, get(name) + amount);
    }

    private static void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
    {
        // Any gain adds its size to Acquired::<type>; losses are counted only from the Grab or
        // PrizeWheel sources.
        if (delta > 0)
        {
            add("Acquired::" + type, delta);
        }
        else if (delta < 0 && source == PlayerResourceSource.Grab)
        {
            // Goes through the setter, so on_grab_attempts_changed_event fires with +1.
            NumGrabAttempts++;
            // Out of grabs: the rest cannot pay for another.
            if (amount < -delta)
            {
                // Paying 1 (delta -1) and leaving 0: 0 < 1, so it counts as depleted; leaving 3
                // does not.
                add("TotalGrabsDepletedCount");
            }
        }
        else if (delta < 0 && source == PlayerResourceSource.PrizeWheel)
        {
            add("NumPrizeWheelSpinAttempts");
        }
    }

    private static void on_loot_acquired_listener(LootEventData data)
    {
        add("NumLootAquired");
        // Every loot counts once here, then in at most one of the prize or capsule branches.
        if (data.loot is LootPrize)
        {
            add("NumLootPrizeAquired");
            add("PrizesAcquired::" + ((LootPrize)data.loot).Rarity);
        }
        else if (data.loot is LootCapsule)
        {
            add("NumLootCapsuleAquired");
            // The capsule subtype checks are exclusive; a capsule of none of the four kinds counts
            // only in NumLootCapsuleAquired.
            if (data.loot is LootCapsuleClaw) add("NumLootCapsuleClawAquired");
            else if (data.loot is LootCapsuleBoost) add("NumLootCapsuleBoostAcquired");
            else if (data.loot is LootCapsuleResource) add("NumLootCapsuleResourceAcquired");
            else if (data.loot is LootCapsuleMysteryReward) add("NumLootCapsuleMysteryRewardAcquired");
        }
    }

    private static void on_claw_proc_listener(ClawBonusBase bonus)
    {
        // Checked before incrementing, so only the first proc of each bonus type, while its count
        // is still 0, adds to the unique count.
        if (get_num_activated(bonus.ClawBonusType) == 0)
        {
            add("NumClawBonusUniqueActivated");
        }
        add("Activated::" + bonus.ClawBonusType);
        add("NumClawBonusActivated");
    }

    private static void on_login_reward_listener(LoginRewardSlot slot)
    {
        // Counts only when the slot equals the last entry of LoginRewardManager's slot list; it
        // reads Count - 1, so the list must not be empty.
        if (slot == MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots[MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots.Count - 1])
        {
            add("NumLoginRewardFinal");
        }
    }

    private static void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added)
    {
        // Every activation adds its time, whatever its type; only Capsule and Shop are also
        // counted per boost type.
        SaveSystem.set_float(SAVE_KEY + "TotalBoostTime", TotalBoostTime + time_added);
        if (activation_type == BoostActivationType.Capsule)
        {
            add("BoostsCollected::" + boost.BoostType);
        }
        else if (activation_type == BoostActivationType.Shop)
        {
            add("BoostsPurchased::" + boost.BoostType);
        }
    }
}
