/*
 * A collectible prize with an owned count kept per unique ID. The count rises by one on each
 * acquisition, falls when prizes are sold or a bonus set is traded in, and is saved and loaded
 * under a key built from the ID. Bonus thresholds come from a per-level table indexed by the level
 * of the prize line for this prize's machine and line type. Static events announce each
 * acquisition and each sale.
 */
using System;
using UnityEngine;

public class LootPrize : LootBase
{
    [SerializeField] private PrizeLineType m_prize_line_type;
    [SerializeField] private LootPrizeRarity m_rarity;
    [SerializeField] private PlayerResourceChangeData m_sell_value;
    [SerializeField] private int[] m_bonus_level_threshold_counts;

    private int m_prize_count;

    public static event Action<LootPrize, AcquisitionType> on_prize_acquired_event;
    public static event Action<LootPrize, int> on_prizes_sold_event;

    public PrizeLineType PrizeLineType { get { return m_prize_line_type; } }

    public LootPrizeRarity Rarity { get { return m_rarity; } }

    public override string IconName { get { return UniqueID; } }

    public PlayerResourceChangeData SellValue { get { return m_sell_value; } }

    /// <summary>
    /// The setter clamps negatives to zero, so subtracting more than is owned leaves 0.
    /// </summary>
    public int PrizeCount { get { return m_prize_count; } private set { m_prize_count = Mathf.Max(value, 0); } }

    public int CurrentBonusLevelThreshold
    {
        get
        {
            // With counts {3, 6}, level 1 returns 6 and level 2 runs past the table and returns
            // int.MaxValue, a threshold that can't be reached.
            if (GameHelper.is_index_valid(m_bonus_level_threshold_counts, PrizeLineLevel))
            {
                return m_bonus_level_threshold_counts[PrizeLineLevel];
            }

            return int.MaxValue;
        }
    }

    public int PreviousBonusLevelThreshold
    {
        get
        {
            // At level 0 the index -1 is invalid, so the previous threshold starts at 0.
            if (GameHelper.is_index_valid(m_bonus_level_threshold_counts, PrizeLineLevel - 1))
            {
                return m_bonus_level_threshold_counts[PrizeLineLevel - 1];
            }

            return 0;
        }
    }

    public int PrizeLineLevel
    {
        get
        {
            PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(MachineType, PrizeLineType);
            // When no prize line matches, the level is taken as 0.
            if (prize_line == null)
            {
                return 0;
            }

            return prize_line.Level;
        }
    }

    /// <summary>
    /// For an ID of X the key is "Prize::X::Count".
    /// </summary>
    private string CountSaveKey { get { return "Prize::" + UniqueID + "::Count"; } }

    public void trade_in_bonus_set(int index)
    {
        if (!MathHelper.within(index, 0, m_bonus_level_threshold_counts.Length))
        {
            return;
        }

        // The clamp in PrizeCount keeps the count from going below zero.
        PrizeCount -= m_bonus_level_threshold_counts[index];
    }

    public void save_count()
    {
        SaveSystem.set_int(CountSaveKey, PrizeCount);
    }

    public void load_count()
    {
        PrizeCount = SaveSystem.get_int(CountSaveKey);
    }

    public bool sell_prize(int count = 1)
    {
        // Fails and changes nothing when fewer than count are owned. Otherwise the payout is sell
        // value times count, so 3 prizes worth 10 each add 30.
        if (PrizeCount < count)
        {
            return false;
        }

        PrizeCount -= count;

        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(SellValue.ResourceType, SellValue.ChangeAmount * count, PlayerResourceSource.SellPrize);
        if (on_prizes_sold_event != null)
        {
            on_prizes_sold_event(this, count);
        }

        return true;
    }

    protected override System.Collections.Generic.List<RewardBase> activate_rewards(AcquisitionType type)
    {
        System.Collections.Generic.List<RewardBase> rewards = base.activate_rewards(type);
        // The count rises after the base rewards and before the event fires, so listeners see the
        // new count.
        PrizeCount++;

        if (on_prize_acquired_event != null)
        {
            on_prize_acquired_event(this, type);
        }

        return rewards;
    }

    protected override void Awake()
    {
        base.Awake();
    }
}
