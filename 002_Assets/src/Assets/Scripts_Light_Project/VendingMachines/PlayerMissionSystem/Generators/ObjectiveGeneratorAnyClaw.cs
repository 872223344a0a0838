/*
 * Generator that builds an ObjectiveAnyClaw from its unique id, base skip cost and
 * generate_amount() result.
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyClaw : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyClaw); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyClaw(m_unique_id, m_base_skip_cost, generate_amount()); }
}
