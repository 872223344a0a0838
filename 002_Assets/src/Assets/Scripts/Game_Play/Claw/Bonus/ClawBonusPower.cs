/*
 * Claw bonus that activates a PowerManager power after a configured delay.
 */
using UnityEngine;

public class ClawBonusPower : ClawBonusBase
{
	[SerializeField] private ClawBonusType m_bonus_type = ClawBonusType.Invalid;
	[SerializeField] private PowerType     m_power_type = PowerType.Invalid;
	[SerializeField] private float         m_delay      = 0f;

	public override ClawBonusType ClawBonusType { get { return m_bonus_type; } }
	public PowerType PowerType { get { return m_power_type; } }
	public override void activate_bonus_effect(int? level = null)
	{
		// The lambda runs after m_delay, so when no level is passed, Level is read at that moment
		// and not at proc time.
		GameHelper.wait_to_call(this, () => MonoBehaviourSingleton<PowerManager>.Instance.get_power(PowerType).activate(PowerActivationType.ClawBonus, level ?? Level), m_delay);
	}

	protected override void Awake()
	{
		base.Awake();
	}
}
