/*
 * Tracks an objective to raise one machine's prize line to a target bonus level, and tells the
 * loot system which prizes advance it. Its progress is the larger of the base acquisition progress
 * and the prize line's current count against its required count. Level changes arrive through the
 * prize line completion event, which a new objective subscribes to immediately and a restored one
 * only while unfinished; completion or skipping unsubscribes it. The machine and prize line types
 * are saved under separate keys beside the base data.
 */
using System;

[Serializable]
public class ObjectivePrizeLineBonusLevel : ObjectiveAcquisitionBase, ILootObjective, IObjectiveSpecificMachine, IObjectiveSpecificPrizeLine
{
	private MachineType m_machine_type;

	private PrizeLineType m_prize_line_type;

	public MachineType MachineType => m_machine_type;

	public PrizeLineType PrizeLineType => m_prize_line_type;

	public override float Progress
	{
		get
		{
			int current = 0;
			int required = 0;
			// The line's own counts let progress rise between bonus levels, while the base value
			// follows the recorded level; a required count of 0 counts as complete.
			MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(m_machine_type, m_prize_line_type).get_prize_counts(out current, out required);
			return UnityEngine.Mathf.Max(base.Progress, (required > 0) ? ((float)current / (float)required) : 1f);
		}
	}

	public ObjectivePrizeLineBonusLevel(string objective_generator_id, PlayerResourceChangeData base_skip_cost, MachineType machine_type, PrizeLineType prize_line_type, int level)
	: base(ObjectiveType.PrizeLineBonusLevel, objective_generator_id, base_skip_cost, level)
	{
		m_machine_type = machine_type;
		m_prize_line_type = prize_line_type;
		PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
	}

	public ObjectivePrizeLineBonusLevel(string save_key)
	: base(save_key)
	{
		if (Progress < 1f)
		{
			PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
		}
	}

	/// <summary>
	/// A LootPrize counts only when it belongs to this machine and prize line and has not yet
	/// reached its current bonus threshold.
	/// </summary>
	public bool is_target(LootBase loot_base)
	{
		LootPrize loot_prize = loot_base as LootPrize;
		if (loot_prize == null)
		{
			return false;
		}
		if (loot_prize.MachineType != m_machine_type)
		{
			return false;
		}
		if (loot_prize.PrizeLineType != m_prize_line_type)
		{
			return false;
		}
		return loot_prize.PrizeCount < loot_prize.CurrentBonusLevelThreshold;
	}

	/// <summary>
	/// True when this prize would finish the line: it sits one below its threshold (e.g. 4 with
	/// threshold 5), the line exists and is not maxed, and every other prize in the line already
	/// meets its threshold.
	/// </summary>
	public bool is_final_loot(LootBase loot_base)
	{
		LootPrize loot_prize = loot_base as LootPrize;
		if (loot_prize == null)
		{
			return false;
		}
		if (loot_prize.MachineType != m_machine_type)
		{
			return false;
		}
		if (loot_prize.PrizeLineType != m_prize_line_type)
		{
			return false;
		}
		if (loot_prize.PrizeCount != loot_prize.CurrentBonusLevelThreshold - 1)
		{
			return false;
		}
		PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(loot_prize.MachineType, loot_prize.PrizeLineType);
		if (prize_line == null || prize_line.IsMaxed)
		{
			return false;
		}
		foreach (LootPrize prize in MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(loot_prize.MachineType, loot_prize.PrizeLineType, SortType.DisplayName))
		{
			if (prize != loot_prize && prize.PrizeCount != prize.CurrentBonusLevelThreshold)
			{
				return false;
			}
		}
		return true;
	}

	public override void save(string save_key)
	{
		base.save(save_key);
		SaveSystem.set_enum(get_machine_type_save_key(save_key), MachineType);
		SaveSystem.set_enum(get_prize_line_type_save_key(save_key), PrizeLineType);
	}

	protected override void load(string save_key)
	{
		base.load(save_key);
		m_machine_type = SaveSystem.get_enum(get_machine_type_save_key(save_key), MachineType.Invalid);
		m_prize_line_type = SaveSystem.get_enum(get_prize_line_type_save_key(save_key), PrizeLineType.Invalid);
	}

	protected override void on_skip()
	{
		base.on_skip();
		PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
	}

	private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
	{
		// Filters on the machine currently active, not on the completed line's own machine, plus
		// the prize line type.
		if (MachineManager.CurrentMachineType != MachineType || prize_line.PrizeLineType != PrizeLineType)
		{
			return;
		}
		// The line's level becomes the acquisition count, so progress follows the level it
		// reached.
		CurrentAcquisition = prize_line.Level;
		if (ObjectiveBase.on_objective_progress_change_event != null)
		{
			ObjectiveBase.on_objective_progress_change_event(this);
		}
		// Completion needs Progress to equal exactly 1; it then unsubscribes and raises the
		// completion event.
		if (Progress == 1f)
		{
			PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
			if (on_objective_completed_event_internal != null)
			{
				on_objective_completed_event_internal(false);
			}
		}
	}

	private string get_machine_type_save_key(string save_key)
	{
		return save_key + "MachineType";
	}

	private string get_prize_line_type_save_key(string save_key)
	{
		return save_key + "PrizeLine";
	}
}
