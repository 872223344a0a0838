/*
 * Exposes a serializable prize wheel spin objective generator through a component; each generate
 * call builds an ObjectivePrizeWheelSpin whose required amount comes from the base class's
 * level-scaled generate_amount.
 */
using System;
using UnityEngine;

public class ObjectiveGeneratorPrizeWheelSpinComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField]
	private ObjectiveGeneratorPrizeWheelSpin m_generator;

	public override ObjectiveGeneratorBase Generator => m_generator;
}
[Serializable]
public class ObjectiveGeneratorPrizeWheelSpin : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType => typeof(ObjectivePrizeWheelSpin);

	public override ObjectiveBase generate()
	{
		return new ObjectivePrizeWheelSpin(m_unique_id, m_base_skip_cost, generate_amount());
	}
}
