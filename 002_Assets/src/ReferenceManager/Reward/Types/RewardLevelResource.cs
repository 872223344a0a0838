/*
 * Resource reward whose amount depends on the player's level, read at the moment Amount or
 * activate is used. Limited currency pays the grab cost of the highest unlocked machine times a
 * tuning value. Premium currency pays the formula result but never less than a tuned minimum.
 * Every other type uses the formula alone.
 */
using UnityEngine;
using System;

[Serializable]
public class RewardLevelResource : RewardResource
{
    [SerializeField] private int m_base_value = 0;
    /// <summary>
    /// With the default multiplier of 0, the formula yields only the base value.
    /// </summary>
    [SerializeField] private float m_level_multiplier = 0;
    [SerializeField] private float m_level_exponent = 1;
    [SerializeField] private int m_rounding_multiple = 1;

    public RewardLevelResource(string reward_generator_id, PlayerResourceSource source, PlayerResourceChangeData data) : base(RewardType.LevelRewardResource, reward_generator_id, source, data)
    {
    }

    public override int Amount
    {
        get { return get_reward(Player.Instance.Level); }
    }

    public int get_reward(int player_level)
    {
        int reward = 0;

        if (ResourceType == PlayerResourceType.CurrencyLimited)
        {
            reward = MachineManager.Instance.get_max_unlocked_machine().GrabAttemptCost.ChangeAmount * ABVariables.GRABS_REWARDED_PER_LEVEL_BY_MAX_MACHINE.Value;
        }
        else if (ResourceType == PlayerResourceType.CurrencyPremium)
        {
            reward = Mathf.Max(calculate_reward(player_level), ABVariables.MINIMUM_GEMS_REWARDED_PER_LEVEL.Value);
        }
        else
        {
            reward = calculate_reward(player_level);
        }

        return reward;
    }

    int calculate_reward(int player_level)
    {
        // Formula is base + level^exponent * multiplier, rounded to m_rounding_multiple; for
        // example, base 10, multiplier 5, exponent 2 and level 3 give 10 + 45 = 55, and 55 is
        // already a multiple of 5.
        return MathHelper.round_to_multiple(m_base_value + Mathf.Pow(player_level, m_level_exponent) * m_level_multiplier, m_rounding_multiple);
    }

    public override void activate()
    {
        var amount = get_reward(Player.Instance.Level);
        PlayerResourceManager.Instance.add_amount(ResourceType, amount, PlayerResourceSource.LevelUpReward);
    }
}
