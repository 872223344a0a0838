/*
 * Generates a prize-line bonus-level objective with a fixed target of NUM_BONUS_LEVELS and an
 * inspector-set difficulty rating. It stays inactive while a machine unlock is imminent or when
 * every prize line is maxed; otherwise it defers to the base conditions and cooldown.
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyPrizeLineBonusLevel : ObjectiveGeneratorBase, IDifficultyRating
{
	public const int NUM_BONUS_LEVELS = 1;

	[UnityEngine.SerializeField] private float m_difficulty_rating = 1.0f;

	float IDifficultyRating.DifficultyRating { get { return m_difficulty_rating; } }

	public override Type ObjectiveType { get { return typeof(ObjectiveAnyPrizeLineBonusLevel); } }

	public override bool IsGeneratorActive
	{
		get
		{
			if (MonoBehaviourSingleton<MachineManager>.Instance.is_machine_unlock_imminent())
				return false;

			// With no prize lines at all the loop does nothing, so the generator reports inactive.
			foreach (PrizeLine prize_line in MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines)
				if (!prize_line.IsMaxed)
					return base.IsGeneratorActive;
			return false;
		}
	}

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyPrizeLineBonusLevel(m_unique_id, m_base_skip_cost, NUM_BONUS_LEVELS); }
}
