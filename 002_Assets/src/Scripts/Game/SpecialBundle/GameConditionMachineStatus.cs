/*
 * Reports whether the configured machine is locked, unlocked, complete or incomplete; a machine
 * MachineManager can't find, or an unknown status, yields false.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks the status of a machine
/// </summary>
public class GameConditionMachineStatus : GameConditionBase
{
	#region Member Variables

	private enum MachineStatus
	{
		Locked,
		Unlocked,
		Complete,
		Incomplete,
	}

	[SerializeField]
	private MachineStatus m_status;

	[SerializeField]
	private MachineType m_machine_type;

	#endregion

	public override bool evaluate()
	{
		Machine machine = MonoBehaviourSingleton<MachineManager>.Instance.get_machine(m_machine_type);
		if (machine == null)
		{
			return false;
		}

		List<PrizeLine> prize_lines = null;
		switch (m_status)
		{
			case MachineStatus.Locked:
				return !machine.Unlocked;
			case MachineStatus.Unlocked:
				return machine.Unlocked;
			// Complete means every prize line of the machine is maxed, so a machine with no prize
			// lines counts as complete.
			case MachineStatus.Complete:
				prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_lines(m_machine_type);
				foreach (PrizeLine prize_line in prize_lines)
				{
					if (!prize_line.IsMaxed)
					{
						return false;
					}
				}
				return true;
			// Incomplete is the exact opposite: true at the first line not yet maxed, false when
			// the list is empty.
			case MachineStatus.Incomplete:
				prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_lines(m_machine_type);
				foreach (PrizeLine prize_line in prize_lines)
				{
					if (!prize_line.IsMaxed)
					{
						return true;
					}
				}
				return false;
			default:
				return false;
		}
	}
}
