/*
 * Serialized generator that yields a collect-loot objective for one fixed prize line, chosen by
 * the configured machine type and prize line type. It reports itself inactive while a machine
 * unlock is imminent or once that line is maxed.
 */
using System;

[Serializable]
public class ObjectiveGeneratorAnyLootFromPrizeLine : ObjectiveGeneratorBase
{
	[UnityEngine.SerializeField] private MachineType m_machine_type;
	[UnityEngine.SerializeField] private PrizeLineType m_prize_line_type;
	[UnityEngine.SerializeField] private int m_amount;

	public override Type ObjectiveType { get { return typeof(ObjectiveAnyLootFromPrizeLine); } }
	
	public override bool IsGeneratorActive
	{
		get
		{
			// Looked up on every read, so the maxed check follows the line's current state.
			PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(m_machine_type, m_prize_line_type);
			return base.IsGeneratorActive && !MonoBehaviourSingleton<MachineManager>.Instance.is_machine_unlock_imminent() && !prize_line.IsMaxed;
		}
	}

	public override ObjectiveBase generate()
	{ return new ObjectiveAnyLootFromPrizeLine(m_unique_id, m_base_skip_cost, m_amount, m_machine_type, m_prize_line_type); }
}
