/*
 * Generator that builds an ObjectiveAnyPrize from its unique id, base skip cost and
 * generate_amount() result.
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyPrize : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyPrize); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyPrize(m_unique_id, m_base_skip_cost, generate_amount()); }
}
