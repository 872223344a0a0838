/*
 * Serializable generator, wrapped by a component, that creates ObjectiveSellAnyPrize objectives
 * whose required count comes from the base class's level-scaled generate_amount, using this
 * generator's unique id and base skip cost.
 */
using System;
using UnityEngine;

public class ObjectiveGeneratorSellAnyPrizeComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField]
	private ObjectiveGeneratorSellAnyPrize m_generator;

	public override ObjectiveGeneratorBase Generator => m_generator;
}
[Serializable]
public class ObjectiveGeneratorSellAnyPrize : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType => typeof(ObjectiveSellAnyPrize);

	public override ObjectiveBase generate()
	{
		return new ObjectiveSellAnyPrize(m_unique_id, m_base_skip_cost, generate_amount());
	}
}
