/*
 * Generates a loot-tag objective with a scaled amount, choosing the tag at random from those
 * carried by at least one current prize. When no tag qualifies, the generator is inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ObjectiveGeneratorLootTagScaling : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveLootTag); } }

	public override bool IsGeneratorActive
	{
		get
		{
			if (get_target_tag() == LootTag.None)
				return false;

			return base.IsGeneratorActive;
		}
	}

	public override ObjectiveBase generate()
	{ return new ObjectiveLootTag(m_unique_id, m_base_skip_cost, generate_amount(), get_target_tag()); }

	/// <summary>
	/// Returns None when there is no current machine or no current prize carries any tag. Otherwise
	/// a tag is drawn afresh on each call, so the tag seen in IsGeneratorActive and the tag passed
	/// by generate can differ.
	/// </summary>
	private LootTag get_target_tag()
	{
		if (MachineManager.CurrentMachine == null)
			return LootTag.None;

		System.Collections.Generic.List<LootPrize> active_prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_current_prizes();
		List<LootTag> generated_tags = new List<LootTag>();

		Array lootArray = Enum.GetValues(typeof(LootTag));
		foreach(LootTag tag in lootArray as LootTag[])
		{
			// None is skipped so that it is never offered as a target tag.
			if (tag == LootTag.None)
				continue;

			if (active_prizes.FirstOrDefault(x => x.has_tag(tag)))
				generated_tags.Add(tag);
		}

		if (generated_tags.Count == 0)
			return LootTag.None;

		return GameHelper.get_random_entry(generated_tags);
	}
}
