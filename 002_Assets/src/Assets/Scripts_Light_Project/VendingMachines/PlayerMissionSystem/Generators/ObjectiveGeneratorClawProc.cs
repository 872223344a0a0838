/*
 * Generator that builds an ObjectiveClawProc from its unique id, base skip cost and
 * generate_amount() result.
 */
using System;

[Serializable]
public class ObjectiveGeneratorClawProc : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveClawProc); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveClawProc(m_unique_id, m_base_skip_cost, generate_amount()); }
}
