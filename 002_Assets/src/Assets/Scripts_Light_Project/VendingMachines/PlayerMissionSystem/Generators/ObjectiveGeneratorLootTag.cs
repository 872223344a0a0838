/*
 * Generates a loot-tag objective with a fixed amount for an inspector-chosen tag. It is active
 * only if PrizeManager lists at least one prize carrying that tag whose machine is unlocked, and
 * then only if the base conditions and cooldown pass.
 */
using System;

[Serializable]
public class ObjectiveGeneratorLootTag : ObjectiveGeneratorBase
{
	[UnityEngine.SerializeField] private LootTag m_tag;
	[UnityEngine.SerializeField] private int m_amount;

	public override Type ObjectiveType { get { return typeof(ObjectiveLootTag); } }

	public override bool IsGeneratorActive
	{
		get
		{
			System.Collections.Generic.List<LootPrize> tagged_prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes_tagged(m_tag);
			if (tagged_prizes == null || tagged_prizes.Count == 0)
				return false;

			// The first tagged prize on an unlocked machine settles the answer; prizes on locked
			// machines are passed over.
			foreach (LootPrize prize in tagged_prizes)
			{
				Machine machine = MonoBehaviourSingleton<MachineManager>.Instance.get_machine(prize.MachineType);
				if (machine.Unlocked)
					return base.IsGeneratorActive;
			}

			return false;
		}
	}

	public override ObjectiveBase generate()
	{ return new ObjectiveLootTag(m_unique_id, m_base_skip_cost, m_amount, m_tag); }
}
