/*
 * Generates a machine-completion objective for an unlocked machine whose prize lines are only
 * partly levelled. generate_target_machine collects unlocked machines that are not fully complete
 * and whose completion ratio meets the inspector threshold. IsGeneratorActive requires at least
 * one such machine. generate picks the one with the highest UnlockLevel and passes its completed
 * and total level counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectiveGeneratorMachineComplete : ObjectiveGeneratorBase, IDifficultyRating
{
	[UnityEngine.SerializeField] private float m_difficulty_rating;
	[UnityEngine.SerializeField] [UnityEngine.Range(0.0f, 1.0f)] private float m_target_machine_completion_percentage;

	public override Type ObjectiveType { get { return typeof(ObjectiveMachineComplete); } }

	public override bool IsGeneratorActive
	{
		get
		{
			if (generate_target_machine().Count == 0)
				return false;

			return base.IsGeneratorActive;
		}
	}

	float IDifficultyRating.DifficultyRating { get { return m_difficulty_rating; } }

	public override ObjectiveBase generate()
	{
		List<Machine> current_machines = generate_target_machine();
		if (current_machines.Count == 0)
			return null;

		Machine target_machine = null;
		// Ties on UnlockLevel keep the earlier machine in the list because the comparison is
		// strict.
		foreach (Machine machine in current_machines)
			if (target_machine == null || target_machine.UnlockLevel < machine.UnlockLevel)
				target_machine = machine;

		if (target_machine == null)
			return null;

		int num_completed_levels = 0;
		int num_total_levels = 0;

		List<PrizeLine> prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_lines(target_machine.MachineType);
		foreach (PrizeLine prize_line in prize_lines)
		{
			num_completed_levels += prize_line.Level;
			// Each prize line counts as 6 levels toward the total; for example, three lines at
			// levels 2, 3 and 4 give 9 of 18.
			num_total_levels += 6;
		}

		return new ObjectiveMachineComplete(m_unique_id, m_base_skip_cost, target_machine.MachineType, num_completed_levels, num_total_levels);
	}

	private List<Machine> generate_target_machine()
	{
		List<Machine> machines = new List<Machine>();
		foreach (Machine machine in MonoBehaviourSingleton<MachineManager>.Instance.Machines)
		{
			if (!machine.Unlocked)
				continue;

			int num_completed_levels = 0;
			int num_total_levels = 0;

			List<PrizeLine> prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_lines(machine.MachineType);
			foreach (PrizeLine prize_line in prize_lines)
			{
				num_completed_levels += prize_line.Level;
				num_total_levels += 6;
			}

			// Machines with no prize lines, or with every line at full level, are skipped; this
			// also avoids dividing by zero below.
			if (num_total_levels == 0 || num_completed_levels == num_total_levels)
				continue;

			// With 9 of 18 the ratio is 0.5, which passes a threshold of 0.5 but not one of 0.6.
			if ((num_completed_levels / (float) num_total_levels) >= m_target_machine_completion_percentage)
				machines.Add(machine);
		}
		return machines;
	}
}
