/*
 * Generator that builds an ObjectiveAnyLoot from its unique id, base skip cost and
 * generate_amount() result.
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyLoot : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyLoot); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyLoot(m_unique_id, m_base_skip_cost, generate_amount()); }
}
