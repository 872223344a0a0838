/*
 * Reward that grants one random prize of at least a minimum rarity from the highest unlocked
 * machine. The acquisition type and minimum rarity are saved under keys derived from the caller's
 * save key, but the prize itself is not saved.
 */
using UnityEngine;

public class RewardAnyPrize : RewardBase
{
	[SerializeField] private LootPrizeRarity m_min_rarity;

    /// <summary>
    /// Builds a fresh reward; the prize is not chosen until activate runs.
    /// </summary>
    public RewardAnyPrize(string reward_generator_id, LootPrizeRarity min_rarity, AcquisitionType acquisition_type) : base(RewardType.AnyPrize, reward_generator_id)
    {
        MinRarity = min_rarity;
        AcquisitionType = acquisition_type;
    }

    /// <summary>
    /// Rebuilds the reward from saved data; load reads the base data first and then this class's
    /// two fields.
    /// </summary>
    public RewardAnyPrize(string save_key) : base(save_key)
    {
        load(save_key);
    }

    public AcquisitionType AcquisitionType { get; private set; }
    public LootPrize PrizeRewarded { get; private set; }

    public LootPrizeRarity MinRarity
    {
        get { return m_min_rarity; }
        private set { m_min_rarity = value; }
    }

    public override void activate()
    {
        // Each activate call rolls a new prize; when none matches, PrizeRewarded stays null and
        // nothing is acquired.
        PrizeRewarded = PrizeManager.Instance.get_random_prize(MachineManager.Instance.get_max_unlocked_machine().MachineType, MinRarity, CompareType.GreaterThanEqual);
        if (PrizeRewarded != null)
        {
            PrizeRewarded.on_acquisition(AcquisitionType);
        }
    }

    #region Save System
    public override void save(string save_key)
    {
        base.save(save_key);
        SaveSystem.set_enum(get_acquisition_type_save_key(save_key), AcquisitionType);
        SaveSystem.set_enum(get_min_rarity_save_key(save_key), MinRarity);
    }

    protected override void load(string save_key)
    {
        base.load(save_key);
        // A missing acquisition type falls back to ClawGrab, while a missing rarity keeps the
        // current value.
        AcquisitionType = SaveSystem.get_enum(get_acquisition_type_save_key(save_key), AcquisitionType.ClawGrab);
        MinRarity = SaveSystem.get_enum(get_min_rarity_save_key(save_key), MinRarity);
    }

    /// <summary>
    /// Keys are the caller's key with a fixed suffix, so each save key holds its own set of values.
    /// </summary>
    string get_acquisition_type_save_key(string save_key)
    {
        return save_key + "AcquisitionType";
    }

    string get_min_rarity_save_key(string save_key)
    {
        return save_key + "MinRarity";
    }
    #endregion
}
