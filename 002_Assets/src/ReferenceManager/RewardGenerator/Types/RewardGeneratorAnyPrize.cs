/*
 * Wraps an any-prize generator and retags its acquisition type as a mission or mystery reward.
 * These explicit interface methods are reachable only through an IMissionSource or
 * IMysteryRewardSource reference.
 */
using UnityEngine;

public class RewardGeneratorAnyPrizeComponent : RewardGeneratorBaseComponent, IMysteryRewardSource, IMissionSource
{
	[SerializeField] RewardGeneratorAnyPrize m_generator;

	void IMissionSource.apply_mission_source_type()
    {
        m_generator.AcquisitionType = AcquisitionType.MissionReward;
    }

    void IMysteryRewardSource.apply_mystery_reward_source_type()
    {
        m_generator.AcquisitionType = AcquisitionType.MysteryReward;
    }

	public override RewardGeneratorBase Generator
	{
		get { return m_generator;  }
	}
}
