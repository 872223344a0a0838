/*
 * Picks prize lines that are eligible for a bonus-level objective across unlocked machines, and
 * builds the objective for one of them at random. IsGeneratorActive and generate both call
 * get_target_prize_lines, so the eligible set is rebuilt each time from the managers' current
 * state. The component wrapper exposes the serialized generator through Generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveGeneratorPrizeLineBonusLevelScalingComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField]
	private ObjectiveGeneratorPrizeLineBonusLevelScaling m_generator;

	public override ObjectiveGeneratorBase Generator => m_generator;
}
[Serializable]
public class ObjectiveGeneratorPrizeLineBonusLevelScaling : ObjectiveGeneratorScalingAmountBase
{
	[SerializeField]
	[Range(0f, 1f)]
	private float m_target_prize_line_completion_percentage;

	public override Type ObjectiveType => typeof(ObjectivePrizeLineBonusLevel);

	public override bool IsGeneratorActive => base.IsGeneratorActive && get_target_prize_lines().Count > 0;

	public override ObjectiveBase generate()
	{
		PrizeLine random_entry = GameHelper.get_random_entry(get_target_prize_lines());
		if (random_entry == null)
		{
			return null;
		}
		// The objective targets the chosen line's next level, using that line's own machine and
		// prize-line type.
		return new ObjectivePrizeLineBonusLevel(m_unique_id, m_base_skip_cost, random_entry.MachineType, random_entry.PrizeLineType, random_entry.Level + 1);
	}

	private List<PrizeLine> get_target_prize_lines()
	{
		List<PrizeLine> list = new List<PrizeLine>();
		if (MonoBehaviourSingleton<MachineManager>.Instance.is_machine_unlock_imminent())
		{
			return list;
		}
		List<Machine> machines = MonoBehaviourSingleton<MachineManager>.Instance.Machines;
		// Machines are walked from the last index down, and the scan stops after the first
		// unlocked machine that yields any eligible line. All returned lines therefore belong to
		// one machine.
		for (int i = machines.Count - 1; i >= 0; i--)
		{
			if (machines[i].Unlocked)
			{
				List<PrizeLine> prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_lines(machines[i].MachineType);
				foreach (PrizeLine item in prize_lines)
				{
					if (item.IsMaxed)
					{
						continue;
					}
					int prizes_collected = 0;
					int prizes_required = 0;
					foreach (LootPrize prize in MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(item.MachineType, item.PrizeLineType, SortType.DisplayName))
					{
						prizes_collected += Mathf.Min(prize.PrizeCount, prize.CurrentBonusLevelThreshold);
						prizes_required += prize.CurrentBonusLevelThreshold;
					}
					// This uses the same capped collected/required ratio as the single-line
					// generator. A line whose prizes have a zero total threshold is never added.
					if (prizes_required != 0 && (float)prizes_collected / (float)prizes_required >= m_target_prize_line_completion_percentage)
					{
						list.Add(item);
					}
				}
				if (list.Count > 0)
				{
					break;
				}
			}
		}
		return list;
	}
}
