/*
 * Counts completed prize lines, one per PrizeLine.on_prize_line_complete_event, whichever line
 * completes. is_target and is_final_loot inspect a prize about to be picked up. A prize is final
 * when it is one short of its bonus threshold and every other prize in the same machine and prize
 * line already sits at its threshold, meaning this pickup completes the line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectiveAnyPrizeLineBonusLevel : ObjectiveAcquisitionBase, ILootObjective
{
  public ObjectiveAnyPrizeLineBonusLevel(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int bonus_levels)
    : base(ObjectiveType.AnyPrizeLineBonusLevel, objective_generator_id, base_skip_cost, bonus_levels)
  {
    PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
  }

  public ObjectiveAnyPrizeLineBonusLevel(string save_key)
    : base(save_key)
  {
    if (Progress < 1)
    {
      PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
    }
  }

  public bool is_target(LootBase loot_base)
  {
    LootPrize prize = loot_base as LootPrize;

    if (prize == null)
    {
      return false;
    }

    // Prize already reached its bonus level threshold
    if (prize.PrizeCount >= prize.CurrentBonusLevelThreshold)
    {
      return false;
    }

    return true;
  }

  public bool is_final_loot(LootBase loot_base)
  {
    LootPrize prize = loot_base as LootPrize;

    if (prize == null)
    {
      return false;
    }

    // For example, with a threshold of 10 only a count of 9 qualifies.
    if (prize.PrizeCount != prize.CurrentBonusLevelThreshold - 1)
    {
      return false;
    }

    // The sort order does not affect the check; all prizes of this machine and line are scanned.
    List<LootPrize> prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(prize.MachineType, prize.PrizeLineType, SortType.DisplayName);
    foreach (LootPrize p in prizes)
    {
      // The candidate itself is skipped by reference, since its count is one short by design.
      if (p == prize)
      {
        continue;
      }

      // Inequality means a prize above or below its threshold both rule this out.
      if (p.PrizeCount != p.CurrentBonusLevelThreshold)
      {
        return false;
      }
    }

    return true;
  }

  protected override void on_skip()
  {
    base.on_skip();
    PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
  }

  private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
  {
    CurrentAcquisition++;

    if (on_objective_progress_change_event != null)
    {
      on_objective_progress_change_event(this);
    }

    if (Progress == 1f)
    {
      // Stop listening once done, so extra completed lines add no progress.
      PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
      if (on_objective_completed_event_internal != null)
      {
        on_objective_completed_event_internal(false);
      }
    }
  }
}
