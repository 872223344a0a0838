/*
 * Serializable generator, wrapped by a component, that creates resource objectives for one
 * configured resource type; unlike the linear variant, the amount comes from the base class's
 * level-scaled generate_amount, so it grows with the player's level and carries random spread.
 */
using System;
using UnityEngine;

public class ObjectiveGeneratorResourceScalingComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField]
	private ObjectiveGeneratorResourceScaling m_generator;

	public override ObjectiveGeneratorBase Generator => m_generator;
}
[Serializable]
public class ObjectiveGeneratorResourceScaling : ObjectiveGeneratorScalingAmountBase
{
	[SerializeField]
	private PlayerResourceType m_type;

	public override Type ObjectiveType => typeof(ObjectiveResource);

	public override ObjectiveBase generate()
	{
		PlayerResourceChangeData change_data = new PlayerResourceChangeData(m_type, generate_amount());
		return new ObjectiveResource(m_unique_id, m_base_skip_cost, change_data);
	}
}
