/*
 * A capsule loot whose reward is a resource drawn from a configured generator. Its display name
 * shows either the generator's single amount or its range.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootCapsuleResource : LootCapsule
{
    [SerializeField] private RewardGeneratorResourceCapsule m_reward_generator;

    public override CapsuleType CapsuleType { get { return global::CapsuleType.Resource; } }

    public RewardGeneratorResourceCapsule RewardGenerator { get { return m_reward_generator; } }

    public override string DisplayName
    {
        get
        {
            // With equal bounds the name is one amount. With min 5 and max 20 it reads "5 to "
            // followed by the built string for 20 of that resource type.
            if (RewardGenerator.MinAmount == RewardGenerator.MaxAmount)
            {
                return StringDefinitions.build_string(RewardGenerator.Type, RewardGenerator.MaxAmount);
            }
            else
            {
                return string.Format("{0} to {1}", RewardGenerator.MinAmount, StringDefinitions.build_string(RewardGenerator.Type, RewardGenerator.MaxAmount));
            }
        }
    }

    public override string ToString()
    {
        return string.Format("{0} ({1})", UniqueID, DisplayName);
    }

    protected override List<RewardBase> activate_rewards(AcquisitionType acquisition_type)
    {
        List<RewardBase> rewards = base.activate_rewards(acquisition_type);

        // Prize wheel and mission reward acquisitions get only the base rewards. Every other type
        // generates a resource reward, activates it and adds it to the returned list.
        if (acquisition_type != AcquisitionType.PrizeWheel && acquisition_type != AcquisitionType.MissionReward)
        {
            RewardBase reward = RewardGenerator.generate();
            reward.activate();
            rewards.Add(reward);
        }

        return rewards;
    }
}
