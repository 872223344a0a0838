/*
 * Claw bonus that grants a random bundle of player resources. The level sets how many weighted
 * rolls are made, and rolled values are totalled per resource type. Each total is then added once
 * and reported through on_claw_resource_proc_event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClawBonusPlayerResourceRandom : ClawBonusBase
{
	[Serializable]
	private class PlayerResourceProc : IWeightedObject
	{
		[SerializeField] private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
		[SerializeField] private int                m_weight               = 0;
		[SerializeField] private int                m_value                = 0;

		public PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } }
		public int                Weight               { get { return m_weight; ; } }
		public int                Value                { get { return m_value; } }
	}

	[SerializeField] private int                   m_resource_rolls_base           = 0;
	[SerializeField] private float                 m_resource_rolls_multiplier_min = 0f;
	[SerializeField] private float                 m_resource_rolls_multiplier_max = 0f;
	[SerializeField] private PlayerResourceProc[]  m_proc_data                     = null;

	public static event Action<PlayerResourceType, int, int> on_claw_resource_proc_event;

	public override ClawBonusType ClawBonusType { get { return ClawBonusType.PlayerResourceRandom; } }

	public override void activate_bonus_effect(int? level = null)
	{
		// The roll count is the ceiling of the base plus the level times a random multiplier
		// between min and max; with base 2, level 3 and a multiplier of 0.5 this is ceil(3.5) = 4.
		int rolls = Mathf.CeilToInt(m_resource_rolls_base + ((level ?? Level) * UnityEngine.Random.Range(m_resource_rolls_multiplier_min, m_resource_rolls_multiplier_max)));
		
		Dictionary<PlayerResourceType, int> resources = new Dictionary<PlayerResourceType, int>();

		for (int i = 0; i < rolls; i++)
		{
			// Entries are chosen by Weight, so a heavier entry comes up more often, and one entry
			// can be picked several times.
			PlayerResourceProc proc = WeightedObjectHelper.get_random_object(m_proc_data);

			if (!resources.ContainsKey(proc.PlayerResourceType))
			{
				resources[proc.PlayerResourceType] = 0;
			}
			resources[proc.PlayerResourceType] += proc.Value;
		}

		// Event arguments are the resource type, its total amount and the level used.
		foreach (KeyValuePair<PlayerResourceType, int> pair in resources)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(pair.Key, pair.Value, PlayerResourceSource.ClawBonus);

			if (on_claw_resource_proc_event != null)
			{
				on_claw_resource_proc_event(pair.Key, pair.Value, level ?? Level);
			}
		}
	}
}
