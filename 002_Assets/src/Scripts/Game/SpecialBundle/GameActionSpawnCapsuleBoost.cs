/*
 * Spawns one boost capsule for the current machine: the first capsule from CapsuleManager with
 * nonzero Utility, the current machine type and the configured boost type. Nothing spawns without
 * a current machine or a match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In an event, spawn a capsule booster
/// </summary>
[System.Serializable]
public class GameActionSpawnCapsuleBoost : GameActionBase, IMissionSource
{
	#region Member Variables

	[SerializeField]
	private BoostType m_boost_type;

	/// <summary>
	/// Keeps its default until apply_mission_source_type sets MissionAction, which also turns on
	/// the factory's final flag.
	/// </summary>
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

		List<LootCapsule> capsules = MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules<LootCapsuleBoost>();
		foreach (LootCapsuleBoost capsule in capsules)
		{
			if (capsule.Utility != 0 && capsule.MachineType == MachineManager.CurrentMachineType && capsule.AcquisitionBoostType == m_boost_type)
			{
				MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(capsule, m_spawn_source, m_spawn_source == SpawnSource.MissionAction);
				break;
			}
		}
	}
}
