/*
 * Claw bonus that activates a boost through BoostManager, for a duration that grows with the claw
 * attribute level.
 */
using UnityEngine;

public class ClawBonusBoost : ClawBonusBase
{
	[SerializeField] private ClawBonusType m_bonus_type                = ClawBonusType.Invalid;
	[SerializeField] private BoostType     m_boost_type                = BoostType.Invalid;
	[SerializeField] private float         m_duration_base             = 0f;
	[SerializeField] private float         m_duration_level_multiplier = 0f;
	[SerializeField] private float         m_duration_level_exponent   = 0f;

	public override ClawBonusType ClawBonusType { get { return m_bonus_type; } }
	public BoostType BoostType { get { return m_boost_type; } }

	public override void activate_bonus_effect(int? level = null)
	{
		MonoBehaviourSingleton<BoostManager>.Instance.try_activate_boost(BoostType, BoostActivationType.ClawBonus, get_duration(level ?? Level));
	}

	private float get_duration(int level)
	{
		return m_duration_base + get_duration_scaling_value(level);
	}

	/// <summary>
	/// Recursively sums multiplier * k^exponent for k from the level down to 1. With multiplier 2,
	/// exponent 1 and level 3 this is 6 + 4 + 2 = 12, which is added to the base duration. Levels
	/// of 1 or less return a single term.
	/// </summary>
	private float get_duration_scaling_value(int level)
	{
		float scaled_value = m_duration_level_multiplier * Mathf.Pow(level, m_duration_level_exponent);

		return level <= 1 ? scaled_value : scaled_value + get_duration_scaling_value(level - 1);
	}

	protected override void Awake()
	{
		base.Awake();
	}
}
