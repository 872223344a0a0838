/*
 * Wraps a serialized loot generator; apply_acquisition_type sets the acquisition type carried by
 * rewards generated afterwards.
 */
using UnityEngine;

public class RewardGeneratorLootComponent : RewardGeneratorBaseComponent
{
	[SerializeField] RewardGeneratorLoot m_generator;

	public override RewardGeneratorBase Generator
	{
		get { return m_generator;  }
	}

    public void apply_acquisition_type(AcquisitionType type)
    {
        m_generator.AcquisitionType = type;
    }
}
