/*
 * Generator that builds an ObjectiveAnyLootWithAnyBoost from its unique id, base skip cost and the
 * amount returned by generate_amount().
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyLootWithAnyBoost : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyLootWithAnyBoost); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyLootWithAnyBoost(m_unique_id, m_base_skip_cost, generate_amount()); }
}
