/*
 * Spawns one resource capsule for the current machine, picked the same way as a boost capsule but
 * matched on resource type. Nothing spawns without a current machine or a match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In an event, spawn a capsule resource
/// </summary>
[System.Serializable]
public class GameActionSpawnCapsuleResource : GameActionBase, IMissionSource
{
	#region Member Variables

	[SerializeField]
	private PlayerResourceType m_resource_type;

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

		List<LootCapsule> capsules = MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules<LootCapsuleResource>();
		foreach (LootCapsuleResource capsule in capsules)
		{
			// Matches on the type made by the capsule's reward generator; the loop stops after the
			// first spawn, so at most one capsule appears per call.
			if (capsule.Utility != 0 && capsule.MachineType == MachineManager.CurrentMachineType && capsule.RewardGenerator.Type == m_resource_type)
			{
				MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(capsule, m_spawn_source, m_spawn_source == SpawnSource.MissionAction);
				break;
			}
		}
	}
}
