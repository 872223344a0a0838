/*
 * Loot made for a prize wheel whose name and reward come from an AcquisitionReward set by the
 * caller. Activation adds that resource reward to the base rewards, then destroys the object after
 * 0.1 seconds.
 */
using UnityEngine;

public class LootPrizeWheelResource : LootBase
{
    [SerializeField] private string m_icon_name;

    public RewardResource AcquisitionReward { get; set; }

    public bool DestroyOnAcquisition { get; set; }

    public override string DisplayName { get { return StringDefinitions.build_string(AcquisitionReward); } }

    public override string IconName { get { return m_icon_name; } }

    protected override void check_asserts()
    {}

    protected override System.Collections.Generic.List<RewardBase> activate_rewards(AcquisitionType type)
    {
        System.Collections.Generic.List<RewardBase> rewards = base.activate_rewards(type);
        AcquisitionReward.activate();
        rewards.Add(AcquisitionReward);

        Destroy(gameObject, 0.1f);

        return rewards;
    }
}
