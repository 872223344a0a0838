/*
 * A loot acquisition objective that counts only loot whose UniqueID equals the stored loot ID. It
 * saves and loads that ID alongside the base objective data.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveLoot : ObjectiveAcquisitionLootBase
{
	[SerializeField]
	private string m_loot_id;

	public string LootID
	{
		get
		{
			return m_loot_id;
		}
		private set
		{
			m_loot_id = value;
		}
	}

	public ObjectiveLoot(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition, string loot_id)
	: base(ObjectiveType.Loot, objective_generator_id, base_skip_cost, required_acquisition)
	{
		LootID = loot_id;
	}

	public ObjectiveLoot(string save_key)
	: base(save_key)
	{
	}

	public override bool is_target(LootBase loot_base)
	{
		return LootID == loot_base.UniqueID;
	}

	public override void save(string save_key)
	{
		base.save(save_key);
		SaveSystem.set_string(get_loot_id_save_key(save_key), LootID);
	}

	protected override void load(string save_key)
	{
		base.load(save_key);
		// If no value was saved, LootID becomes an empty string.
		LootID = SaveSystem.get_string(get_loot_id_save_key(save_key), string.Empty);
	}

	private string get_loot_id_save_key(string save_key)
	{
		// The suffix is appended to the objective's own save key, so each objective saved under a
		// distinct key keeps its own loot ID.
		return save_key + "LootID";
	}
}
