/*
 * A loot acquisition objective that counts any loot carrying the stored LootTag. The tag is saved
 * as its integer value and cast back on load, falling back to 0.
 */
using System;

[Serializable]
public class ObjectiveLootTag : ObjectiveAcquisitionLootBase
{
	private LootTag m_tag;

	public LootTag LootTag => m_tag;

	public ObjectiveLootTag(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition, LootTag tag)
	: base(ObjectiveType.LootTag, objective_generator_id, base_skip_cost, required_acquisition)
	{
		m_tag = tag;
	}

	public ObjectiveLootTag(string save_key)
	: base(save_key)
	{
	}

	public override bool is_target(LootBase loot_base)
	{
		return loot_base.has_tag(m_tag);
	}

	public override void save(string save_key)
	{
		base.save(save_key);
		SaveSystem.set_int(get_tag_save_key(save_key), (int)m_tag);
	}

	protected override void load(string save_key)
	{
		base.load(save_key);
		m_tag = (LootTag)SaveSystem.get_int(get_tag_save_key(save_key), 0);
	}

	private string get_tag_save_key(string save_key)
	{
		// The key suffix reads MachineType, but for this class it holds the tag's integer value.
		return save_key + "MachineType";
	}
}
