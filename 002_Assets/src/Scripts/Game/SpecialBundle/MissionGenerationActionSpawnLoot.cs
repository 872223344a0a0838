/*
 * Wraps a serialized loot action; Awake switches it to the mission spawn source, so later activate
 * calls spawn as a mission action.
 */
using UnityEngine;

/// <summary>
/// Spawn loot
/// </summary>
public class MissionGenerationActionSpawnLoot : MissionGenerationActionBase
{
	#region Member Variables

	[SerializeField]
	private GameActionSpawnLoot m_action;

	#endregion
	
	public override void activate()
	{
		m_action.activate();
	}

	private void Awake()
	{
		if (m_action is IMissionSource)
		{
			(m_action as IMissionSource).apply_mission_source_type();
		}
	}
}
