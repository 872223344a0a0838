/*
 * Base for claw bonuses. try_proc decides whether the bonus fires for the current claw, then runs
 * the subclass effect, plays the proc sound and raises on_claw_proc_event, in that order.
 */
using System;
using System.Linq;
using UnityEngine;

public abstract class ClawBonusBase : MonoBehaviour, IUtilityObject
{
	[SerializeField] private float m_utility = 0f;

	[SerializeField]
	public  float[] m_proc_chance;
	public  int     Level            { get { return ClawInventory.Current.get_attribute(ClawBonusType).Points; } }
	/// <summary>
	/// Picks the chance for the current level, clamped to the array; with three entries, any level
	/// of 2 or more uses the last one.
	/// </summary>
	private float   ProcChanceValue  { get { return m_proc_chance[Mathf.Clamp(Level, 0, m_proc_chance.Length - 1)]; } }

	public static event Action<ClawBonusBase> on_claw_proc_event;

	public float Utility { get { return m_utility; } }

	public abstract ClawBonusType ClawBonusType { get; }

	/// <summary>
	/// Forced procs skip both the attribute check and the chance roll.
	/// </summary>
	public void try_proc(bool force_proc = false)
	{
		if (!force_proc)
		{
			ClawAttribute attr = ClawInventory.Current.Attributes.FirstOrDefault(x => x.ClawBonusType == ClawBonusType);

			if (attr == null || attr.PointLimit == 0)
			{
				return;
			}

			if (!GameHelper.chance_check(ProcChanceValue))
			{
				return;
			}
		}


		activate_bonus_effect();

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ClawBonusProc);

		if (on_claw_proc_event != null)
		{
			on_claw_proc_event(this);
		}
	}

	public abstract void activate_bonus_effect(int? level = null);

	protected virtual void Awake() {}
}
