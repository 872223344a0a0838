/*
 * Offers a prize-line bonus-level objective for one configured machine and prize line. It is
 * active only while no machine unlock is imminent, the line exists and isn't maxed, and the line's
 * prizes reach the configured fraction of their current bonus thresholds. generate then asks for
 * the line's next level.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveGeneratorPrizeLineBonusLevel : ObjectiveGeneratorBase, IDifficultyRating
{
	[SerializeField]
	private MachineType m_machine_type;

	[SerializeField]
	private PrizeLineType m_prize_line_type;

	[SerializeField]
	[Range(0f, 1f)]
	private float m_target_prize_line_completion_percentage;

	[SerializeField]
	private float m_difficulty_rating = 1f;

	float IDifficultyRating.DifficultyRating => m_difficulty_rating;

	public override Type ObjectiveType => typeof(ObjectivePrizeLineBonusLevel);

	public override bool IsGeneratorActive
	{
		get
		{
			if (MonoBehaviourSingleton<MachineManager>.Instance.is_machine_unlock_imminent())
			{
				return false;
			}
			PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(m_machine_type, m_prize_line_type);
			if (prize_line == null || prize_line.IsMaxed)
			{
				return false;
			}
			// Each prize counts at most up to its threshold, so surplus copies don't inflate
			// completion; e.g. counts 5 and 1 against thresholds 3 and 3 give 4/6 ≈ 0.67.
			int prizes_collected = 0;
			int prizes_required = 0;
			foreach (LootPrize prize in MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(prize_line.MachineType, prize_line.PrizeLineType, SortType.DisplayName))
			{
				prizes_collected += Mathf.Min(prize.PrizeCount, prize.CurrentBonusLevelThreshold);
				prizes_required += prize.CurrentBonusLevelThreshold;
			}
			// When the thresholds sum to zero, the ratio check is skipped and the line passes.
			if (prizes_required != 0 && (float)prizes_collected / (float)prizes_required < m_target_prize_line_completion_percentage)
			{
				return false;
			}
			return base.IsGeneratorActive;
		}
	}

	public override ObjectiveBase generate()
	{
		PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(m_machine_type, m_prize_line_type);
		if (prize_line == null)
		{
			return null;
		}
		// The target is one level above the line's current level.
		return new ObjectivePrizeLineBonusLevel(m_unique_id, m_base_skip_cost, m_machine_type, m_prize_line_type, prize_line.Level + 1);
	}
}
