/*
 * Prize-line bonus whose value comes from a per-level table.
 */
using UnityEngine;

public class PrizeLineBonusFloatValue : PrizeLineBonusBase
{
	[SerializeField] private PrizeLineBonusType m_type = PrizeLineBonusType.Invalid;
	[SerializeField] private float[]            m_bonus_values = null;

	public override PrizeLineBonusType BonusType { get { return m_type; } }
	/// <summary>
	/// The level is clamped into the table, so a level past the end reuses the last value.
	/// </summary>
	public float Value { get { return m_bonus_values[Mathf.Clamp(PrizeLineLevel, 0, m_bonus_values.Length - 1)]; } }
}
