/*
 * Generates an ObjectiveLoot for one inspector-set loot id and a fixed acquisition amount, with no
 * scaling, gated only by the base conditions and cooldown.
 */
using System;

[Serializable]
public class ObjectiveGeneratorLoot : ObjectiveGeneratorBase
{
	[UnityEngine.SerializeField] private string m_loot_id;
	[UnityEngine.SerializeField] private int m_acquisition_amount;

	public override Type ObjectiveType { get { return typeof(ObjectiveLoot); } }

	public override ObjectiveBase generate()
	{ return new ObjectiveLoot(m_unique_id, m_base_skip_cost, m_acquisition_amount, m_loot_id); }
}
