/*
 * Shared base for generators whose objective amount scales with player level: generate_amount
 * packs the serialized tuning fields into ScalingObjectiveData, and get_scaled_amount turns that
 * into an integer using the Player singleton's current level.
 */
using UnityEngine;
using System;

[Serializable]
public abstract class ObjectiveGeneratorScalingAmountBase : ObjectiveGeneratorBase, IDifficultyRating
{
	[SerializeField]
	private float m_base_value;

	[SerializeField]
	private float m_level_multipilier;

	[SerializeField]
	private float m_value_range;

	[SerializeField]
	private int m_ceiling_multiple;

	[SerializeField]
	private float m_difficulty_rating = 1f;

	[SerializeField]
	private float m_level_exponent = 1f;

	float IDifficultyRating.DifficultyRating => m_difficulty_rating;

	public static int get_scaled_amount(ScalingObjectiveData data)
	{
		// Only the level term is jittered: base 10, level 4, exponent 1, multiplier 2 and range
		// 0.5 give 10 + 8 × (0.75 to 1.25), so 16 to 20, before ceil_to_multiple is applied with
		// ceiling_multiple.
		return MathHelper.ceil_to_multiple((float)data.base_value + Mathf.Pow((float)MonoBehaviourSingleton<Player>.Instance.Level, data.level_exponent) * (float)data.level_multipilier * (1f + UnityEngine.Random.Range(-0.5f, 0.5f) * (float)data.value_range), data.ceiling_multiple);
	}

	protected int generate_amount()
	{
		return get_scaled_amount(new ScalingObjectiveData
		{
			base_value = m_base_value,
			level_multipilier = m_level_multipilier,
			level_exponent = m_level_exponent,
			value_range = m_value_range,
			ceiling_multiple = m_ceiling_multiple
		});
	}
}
