using UnityEngine;
using System;

[Serializable]
public class RewardResourceBin : RewardResource
{
    public static event Action<PlayerResourceType, int> on_bonus_resources_rewarded_event;

    public int PreBoostAmount { get; private set; }
    /// <summary>
    /// Null until activate seals the amount, so before that Amount returns the unmodified base
    /// value.
    /// </summary>
    private int? m_sealed_amount = null;

    public override int Amount
    {
        get { return m_sealed_amount ?? base.Amount; }
    }

    protected override PlayerResourceSource Source
    {
        get { return PlayerResourceSource.Bin; }
    }

    public RewardResourceBin(string reward_generator_id, PlayerResourceChangeData data)
        : base(RewardType.ResourceBin, reward_generator_id, PlayerResourceSource.Bin, data)
    {
    }

    private void seal_amounts()
    {
        float modifier = MonoBehaviourSingleton<BonusManager>.Instance.get_resource_bin_modifier(ResourceType);
        float amount = base.Amount * modifier;

        if (ResourceType == PlayerResourceType.CurrencyLimited)
        {
            // floor to the whole number, then test to see if we should add one more coin
            PreBoostAmount = Mathf.FloorToInt(amount);
            if (GameHelper.chance_check(amount - PreBoostAmount))
                PreBoostAmount++;
        }
        // non exclusive stuff ceils to the whole number
        else
        {
            PreBoostAmount = Mathf.CeilToInt(amount);
        }

        float resource_boost = 1;
        // Types that cannot be multiplied keep a boost of 1, so the sealed amount equals
        // PreBoostAmount.
        if (BoostManager.can_be_multiplied(ResourceType))
            resource_boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.ResourceMultiplier).Value;

        // The cast truncates: 3 with a 1.5 boost gives 4, not 5.
        m_sealed_amount = (int)(PreBoostAmount * resource_boost);
    }

    public override void activate()
    {
        // Sealing must come before base.activate so Amount already returns the sealed value, and
        // each call rolls the amount again.
        seal_amounts();

        base.activate();

        // Reports only the part added by the boost, the sealed Amount minus PreBoostAmount.
        if (on_bonus_resources_rewarded_event != null)
            on_bonus_resources_rewarded_event(ResourceType, Amount - PreBoostAmount);
    }
}
