/*
 * Generator that builds an ObjectiveAnyCapsule from its unique id, base skip cost and
 * generate_amount() result.
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyCapsule : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyCapsule); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyCapsule(m_unique_id, m_base_skip_cost, generate_amount()); }
}
