/*
 * Tracks one machine type toward all its prize lines being levelled, with progress equal to the
 * sum of every prize line's level for that machine. The new-objective constructor seeds current
 * and required values and subscribes to the static prize-line completion event. The loading
 * constructor subscribes only while progress is below 1. When progress reaches 1, the listener
 * unsubscribes and raises the internal completion callback; skipping also unsubscribes. is_target
 * and is_final_loot classify loot prizes for this machine, and save/load keep the machine type
 * alongside the base data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectiveMachineComplete : ObjectiveAcquisitionBase, ILootObjective
{
	public MachineType MachineType { get; private set; }

	public ObjectiveMachineComplete(string objective_generator_id, PlayerResourceChangeData base_skip_cost, MachineType machine_type, int current_level, int max_level)
	: base(ObjectiveType.MachineComplete, objective_generator_id, base_skip_cost, max_level)
	{
		MachineType = machine_type;
		CurrentAcquisition = current_level;
		RequiredAcquisition = max_level;
		// The event is static, so this instance stays subscribed until completion or skip removes
		// it.
		PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
	}

	public ObjectiveMachineComplete(string save_key)
	: base(save_key)
	{
		// An objective that is already complete on load is never subscribed, so it cannot report
		// completion a second time.
		if (Progress < 1f)
		{
			PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
		}
	}

	/// <summary>
	/// Example: a prize of this machine with count 2 and threshold 3, on a line that exists and is
	/// not maxed, is a target; at count 3 it is not.
	/// </summary>
	public bool is_target(LootBase loot_base)
	{
		LootPrize loot_prize = loot_base as LootPrize;
		if (loot_prize == null)
		{
			return false;
		}
		if (loot_prize.MachineType != MachineType)
		{
			return false;
		}
		PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(loot_prize.MachineType, loot_prize.PrizeLineType);
		if (prize_line == null || prize_line.IsMaxed)
		{
			return false;
		}
		if (loot_prize.PrizeCount >= loot_prize.CurrentBonusLevelThreshold)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only when this prize is one short of its threshold, its line is at level 5, and every
	/// other prize in the line already sits exactly at its threshold.
	/// </summary>
	public bool is_final_loot(LootBase loot_base)
	{
		LootPrize loot_prize = loot_base as LootPrize;
		if (loot_prize == null)
		{
			return false;
		}
		if (loot_prize.MachineType != MachineType)
		{
			return false;
		}
		if (loot_prize.PrizeCount != loot_prize.CurrentBonusLevelThreshold - 1)
		{
			return false;
		}
		PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(loot_prize.MachineType, loot_prize.PrizeLineType);
		if (prize_line == null || prize_line.Level != 5)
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
	}

	protected override void load(string save_key)
	{
		base.load(save_key);
		// A missing key falls back to MachineType.Invalid.
		MachineType = SaveSystem.get_enum(get_machine_type_save_key(save_key), MachineType.Invalid);
	}

	protected override void on_skip()
	{
		base.on_skip();
		PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
	}

	/// <summary>
	/// Ignores which line completed and recounts every line of this machine. Example: levels 5, 4
	/// and 5 give 14. A null or empty list leaves progress unchanged.
	/// </summary>
	private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
	{
		List<PrizeLine> prize_lines = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_lines(MachineType);
		if (prize_lines == null || prize_lines.Count == 0)
		{
			return;
		}
		int current_level = 0;
		prize_lines.ForEach(delegate(PrizeLine x)
		{
			current_level += x.Level;
		});
		CurrentAcquisition = current_level;
		if (ObjectiveBase.on_objective_progress_change_event != null)
		{
			ObjectiveBase.on_objective_progress_change_event(this);
		}
		// Progress at or above 1 counts as complete.
		if (!(Progress < 1f))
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
}
