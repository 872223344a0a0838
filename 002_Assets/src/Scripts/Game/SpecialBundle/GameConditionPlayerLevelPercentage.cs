/*
 * Compares how far the player's XP has moved through the current level, as a whole percent,
 * against a set percentage from 1 to 99.
 */
using System;
using UnityEngine;

/// <summary>
/// Checks user's level percentage
/// </summary>
public class GameConditionPlayerLevelPercentage : GameConditionBase
{
	#region Member Variables

	[SerializeField]
	private CompareType m_compare_type;

	[Range(1, 99)]
	[SerializeField]
	private int m_percent;

	#endregion

	public override bool evaluate()
	{
		int total_level_amount = MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(MonoBehaviourSingleton<Player>.Instance.Level + 1);
		int total_level_amount_previous = MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(MonoBehaviourSingleton<Player>.Instance.Level);
		// A level with zero XP span would divide by zero, so it reports false.
		if (total_level_amount - total_level_amount_previous == 0)
		{
			return false;
		}
		// Truncates: with the level starting at 1000 XP, the next at 1500 and 1200 XP held, (200 /
		// 500) * 100 gives 40.
		int current_percent = (int) (((MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP) - total_level_amount_previous) / (float) (total_level_amount - total_level_amount_previous)) * 100);
		return GameHelper.compare(current_percent, m_percent, m_compare_type);
	}
}
