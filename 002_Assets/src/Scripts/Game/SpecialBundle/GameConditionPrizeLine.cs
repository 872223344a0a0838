/*
 * Compares the level of one prize line on one machine with the configured bonus level; if
 * PrizeLineManager has no such line the check is false.
 */
using UnityEngine;

/// <summary>
/// Checks the prize line
/// </summary>
public class GameConditionPrizeLineStatus : GameConditionBase
{
	#region Member Variables

	[SerializeField]
	private PrizeLineType m_prize_line_type = PrizeLineType.LineA;

	[SerializeField]
	private int m_bonus_level;

	[SerializeField]
	private CompareType m_compare_type;

	[SerializeField]
	private MachineType m_machine_type;

	#endregion

	public override bool evaluate()
	{
		PrizeLine prizeLine = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(m_machine_type, m_prize_line_type);
		if (prizeLine == null)
		{
			return false;
		}
		return GameHelper.compare(prizeLine.Level, m_bonus_level, m_compare_type);
	}
}
