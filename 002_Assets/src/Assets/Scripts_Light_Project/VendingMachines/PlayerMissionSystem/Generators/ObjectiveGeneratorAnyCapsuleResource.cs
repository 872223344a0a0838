/*
 * Generator that builds an ObjectiveAnyCapsuleResource from its unique id, base skip cost and the
 * amount returned by generate_amount().
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyCapsuleResource : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyCapsuleResource); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyCapsuleResource(m_unique_id, m_base_skip_cost, generate_amount()); }
}
