/*
 * Compares the player's current level with the configured level, passing both and the configured
 * comparison to GameHelper.compare in that order.
 */
using UnityEngine;

/// <summary>
/// Checks the player's level
/// </summary>
public class GameConditionPlayerLevel : GameConditionBase
{
	#region Member Variables

	[SerializeField]
	private CompareType m_compare_type;

	[SerializeField]
	private int m_level;

	#endregion

	public override bool evaluate()
	{
		return GameHelper.compare(MonoBehaviourSingleton<Player>.Instance.Level, m_level, m_compare_type);
	}
}
