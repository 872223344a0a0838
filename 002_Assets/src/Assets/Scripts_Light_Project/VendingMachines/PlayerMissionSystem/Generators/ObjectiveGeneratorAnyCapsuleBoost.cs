/*
 * Generator that builds an ObjectiveAnyCapsuleBoost from its unique id, base skip cost and
 * generate_amount() result.
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyCapsuleBoost : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyCapsuleBoost); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyCapsuleBoost(m_unique_id, m_base_skip_cost, generate_amount()); }
}
