/*
 * Generates an unlock objective for the machine after the highest unlocked one.
 * generate_target_machine returns that machine only when the player is one level below its unlock
 * level and XP progress meets the threshold. Otherwise it returns null, which makes
 * IsGeneratorActive false and makes generate return null.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveGeneratorMachineUnlock : ObjectiveGeneratorBase, IDifficultyRating
{
	[UnityEngine.SerializeField] private float m_difficulty_rating;
	[UnityEngine.Range(0.0f, 1.0f)][UnityEngine.SerializeField] private float m_target_level_completion_percentage;

	float IDifficultyRating.DifficultyRating { get { return m_difficulty_rating; } }

	public override Type ObjectiveType { get { return typeof(ObjectiveMachineUnlock); } }

	public override bool IsGeneratorActive
	{
		get
		{
			if (generate_target_machine() == null)
				return false;

			return base.IsGeneratorActive;
		}
	}

	public override ObjectiveBase generate()
	{
		Machine current_machine = generate_target_machine();
		if (current_machine == null)
			return null;

		return new ObjectiveMachineUnlock(m_unique_id, m_base_skip_cost, current_machine.MachineType);
	}

	private Machine generate_target_machine()
	{
		Machine highest_unlocked_machine = MonoBehaviourSingleton<MachineManager>.Instance.get_max_unlocked_machine();
		if (highest_unlocked_machine == null)
			return null;

		Machine next_machine = MonoBehaviourSingleton<MachineManager>.Instance.get_next_machine(highest_unlocked_machine.MachineType);
		if (next_machine == null)
			return null;

		// For example, a next machine that unlocks at level 5 is targeted only while the player is
		// at level 4.
		if (MonoBehaviourSingleton<Player>.Instance.Level != next_machine.UnlockLevel - 1)
			return null;

		// Progress computed from the current XP amount is compared to the inspector threshold;
		// with a threshold of 0.75, a progress of 0.8 passes and 0.7 does not.
		if (MonoBehaviourSingleton<Player>.Instance.get_progress_from_xp(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP)) < m_target_level_completion_percentage)
			return null;

		return next_machine;
	}
}
