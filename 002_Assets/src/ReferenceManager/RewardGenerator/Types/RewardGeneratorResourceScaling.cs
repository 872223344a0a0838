/*
 * Wraps a resource scaling generator and sets its resource source to mission or mystery reward.
 * These explicit interface methods are reachable only through the matching interface reference.
 */
using UnityEngine;

public class RewardGeneratorResourceScalingComponent : RewardGeneratorBaseComponent, IMysteryRewardSource, IMissionSource
{
	[SerializeField] RewardGeneratorResourceScaling m_generator;

	void IMissionSource.apply_mission_source_type()
    {
        m_generator.Source = PlayerResourceSource.Mission;
    }

    void IMysteryRewardSource.apply_mystery_reward_source_type()
    {
        m_generator.Source = PlayerResourceSource.MysteryReward;
    }

	public override RewardGeneratorBase Generator
	{
		get { return m_generator; }
	}
}
