/*
 * Generates a boost-limit objective with a scaled amount. It is active only once the Boost capsule
 * type is unlocked and the base conditions and cooldown also pass.
 */
using System;

[Serializable]
public class ObjectiveGeneratorBoostLimit : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveBoostLimit); } }

	public override bool IsGeneratorActive
	{
		get
		{
			if (!MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Boost))
				return false;

			return base.IsGeneratorActive;
		}
	}
	
	public override ObjectiveBase generate()
	{ return new ObjectiveBoostLimit(m_unique_id, m_base_skip_cost, generate_amount()); }
}
