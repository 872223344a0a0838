/*
 * Generates a collect-loot objective on a prize line picked at random from the candidates, with
 * the amount taken from the inherited scaling logic. IsGeneratorActive uses the same candidate
 * search and needs at least one candidate. There are no candidates while a machine unlock is
 * imminent.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectiveGeneratorAnyLootFromPrizeLineScaling : ObjectiveGeneratorScalingAmountBase
{
	public override Type ObjectiveType { get { return typeof(ObjectiveAnyLootFromPrizeLine); } }
	
	public override bool IsGeneratorActive
	{ get { return base.IsGeneratorActive && get_target_prize_lines().Count > 0; } }

	public override ObjectiveBase generate()
	{
		PrizeLine prize_line = GameHelper.get_random_entry(get_target_prize_lines());
		if (prize_line == null)
			return null;

		return new ObjectiveAnyLootFromPrizeLine(m_unique_id, m_base_skip_cost, generate_amount(), prize_line.MachineType, prize_line.PrizeLineType);
	}

	private List<PrizeLine> get_target_prize_lines()
	{
		List<PrizeLine> prize_lines = new List<PrizeLine>();
		if (MonoBehaviourSingleton<MachineManager>.Instance.is_machine_unlock_imminent())
			return prize_lines;

		List<Machine> machines = MonoBehaviourSingleton<MachineManager>.Instance.Machines;
		// Walks machines from last to first and stops at the first unlocked machine that has any
		// non-maxed line. Candidates therefore come from a single machine: the highest-indexed
		// unlocked one that still has room.
		for (int i = machines.Count - 1; i >= 0; i--)
		{
			if (!machines[i].Unlocked)
				continue;

			List<PrizeLine> entry_prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_lines(machines[i].MachineType);
			foreach (PrizeLine prize_line in entry_prize_lines)
				if (!prize_line.IsMaxed)
					prize_lines.Add(prize_line);

			if (prize_lines.Count != 0)
				break;
		}
		return prize_lines;
	}
}
