/*
 * Serializable generator, wrapped by a component, that creates resource objectives for one
 * configured resource type, with an amount drawn uniformly between a configured minimum and
 * maximum that does not depend on player level.
 */
using System;
using UnityEngine;

public class ObjectiveGeneratorResourceLinearComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField]
	private ObjectiveGeneratorResourceLinear m_generator;

	public override ObjectiveGeneratorBase Generator => m_generator;
}
[Serializable]
public class ObjectiveGeneratorResourceLinear : ObjectiveGeneratorBase
{
	[SerializeField]
	private PlayerResourceType m_type;

	[SerializeField]
	private int m_min_amount;

	[SerializeField]
	private int m_max_amount;

	public override Type ObjectiveType => typeof(ObjectiveResource);

	public PlayerResourceType Type => m_type;

	public override ObjectiveBase generate()
	{
		// Integer Random.Range excludes its upper bound, so the +1 makes m_max_amount reachable:
		// min 5 and max 10 draw 5 to 10.
		PlayerResourceChangeData change_data = new PlayerResourceChangeData(Type, UnityEngine.Random.Range(m_min_amount, m_max_amount + 1));
		return new ObjectiveResource(m_unique_id, m_base_skip_cost, change_data);
	}
}
