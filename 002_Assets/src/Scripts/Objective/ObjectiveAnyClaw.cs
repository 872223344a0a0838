/*
 * Counts claws added to ClawInventory toward the required number. Every on_claw_added_event
 * counts, whatever its data or acquisition type. is_target and is_final_loot only classify
 * LootCapsuleClaw loot and take no part in counting.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveAnyClaw : ObjectiveAcquisitionBase, ILootObjective
{
  public ObjectiveAnyClaw(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int num_claws)
    : base(ObjectiveType.AnyClaw, objective_generator_id, base_skip_cost, num_claws)
  {
    ClawInventory.on_claw_added_event += on_claw_added_listener;
  }

  public ObjectiveAnyClaw(string save_key)
    : base(save_key)
  {
    if (Progress < 1)
    {
      // Subscribe only while unfinished, so a completed restored objective stays inert.
      ClawInventory.on_claw_added_event += on_claw_added_listener;
    }
  }

  public bool is_target(LootBase loot_base)
  {
    return loot_base is LootCapsuleClaw;
  }

  public bool is_final_loot(LootBase loot_base)
  {
    // For example, with num_claws 3 the third claw is final when CurrentAcquisition is 2.
    return is_target(loot_base) && CurrentAcquisition == RequiredAcquisition - 1;
  }

  protected override void on_skip()
  {
    base.on_skip();
    ClawInventory.on_claw_added_event -= on_claw_added_listener;
  }

  private void on_claw_added_listener(ClawSaveData data, AcquisitionType type)
  {
    CurrentAcquisition++;

    if (on_objective_progress_change_event != null)
    {
      on_objective_progress_change_event(this);
    }

    if (Progress == 1f)
    {
      // Unsubscribe before signalling completion so later claws are not counted.
      ClawInventory.on_claw_added_event -= on_claw_added_listener;
      if (on_objective_completed_event_internal != null)
      {
        on_objective_completed_event_internal(false);
      }
    }
  }
}
