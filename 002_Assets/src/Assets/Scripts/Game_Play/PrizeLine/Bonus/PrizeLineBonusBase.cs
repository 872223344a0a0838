/*
 * Base for prize-line bonuses tied to a machine and a bonus type; subclasses read the matching
 * prize line's level through PrizeLineLevel.
 */
using System.Linq;
using UnityEngine;

public abstract class PrizeLineBonusBase : MonoBehaviour
{
	[SerializeField] private MachineType m_machine_type = MachineType.Invalid;
	[SerializeField] private string      m_icon_name    = null;

	private PrizeLine m_prize_line;

	public abstract PrizeLineBonusType BonusType { get; }
	public virtual MachineType MachineType { get { return m_machine_type; } }
	public string IconName { get { return m_icon_name;  } }

	/// <summary>
	/// Finds the prize line with the same machine and bonus type on first use and caches it. While
	/// none is found, every call searches again and returns level 0.
	/// </summary>
	protected int PrizeLineLevel
	{
		get
		{
			if (m_prize_line == null)
			{
				m_prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines.FirstOrDefault(x => x.MachineType == MachineType && x.BonusType == BonusType);
			}

			return m_prize_line == null ? 0 : m_prize_line.Level;
		}
	}

	protected virtual void Awake() {}
}
