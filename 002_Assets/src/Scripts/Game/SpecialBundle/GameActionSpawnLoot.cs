using System;
using UnityEngine;

/// <summary>
/// In an event, spawn loot
/// </summary>
[System.Serializable]
public class GameActionSpawnLoot : GameActionBase, IMissionSource
{
	#region Member Variables

	[SerializeField]
	private string m_loot_id;

	private SpawnSource m_spawn_source;

	#endregion

	void IMissionSource.apply_mission_source_type()
	{
		m_spawn_source = SpawnSource.MissionAction;
	}

	public override void activate()
	{
		if (MachineManager.CurrentMachine == null)
		{
			return;
		}

		// Ensure the loot exists for this machine before spawning it
		LootBase loot = GameHelperPC2.get_loot(m_loot_id);
		if (loot == null || MachineManager.CurrentMachineType != loot.MachineType)
		{
			return;
		}

		MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(loot, m_spawn_source, m_spawn_source == SpawnSource.MissionAction);
	}
}
