/*
 * Tracks an objective that counts loot pickups. Subclasses decide through is_target which loot
 * counts. Each matching LootBase.on_loot_acquired_event raises CurrentAcquisition and notifies
 * progress listeners. Once Progress reaches 1, the listener unsubscribes and signals completion.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class ObjectiveAcquisitionLootBase : ObjectiveAcquisitionBase, ILootObjective
{
  public abstract bool is_target(LootBase loot_base);

  #region Fields/Properties

  /// <summary>
  /// Holds the triggering event only while listeners run, so progress and completion handlers can
  /// read it.
  /// </summary>
  public LootEventData LootEventData { get; private set; }

  #endregion

  public ObjectiveAcquisitionLootBase(ObjectiveType objective_type, string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition)
    : base(objective_type, objective_generator_id, base_skip_cost, required_acquisition)
  {
    LootBase.on_loot_acquired_event += on_loot_acquired_listener;
  }

  public ObjectiveAcquisitionLootBase(string save_key)
    : base(save_key)
  {
    // A restored objective that is already complete never subscribes, so it cannot count further
    // loot.
    if (Progress < 1)
    {
      LootBase.on_loot_acquired_event += on_loot_acquired_listener;
    }
  }

  public bool is_final_loot(LootBase loot_base)
  {
    if (!is_target(loot_base))
    {
      return false;
    }
    
    // Final only when this pickup is the last one needed, e.g. RequiredAcquisition 5 and
    // CurrentAcquisition 4.
    if (CurrentAcquisition != RequiredAcquisition - 1)
    {
      return false;
    }
    
    return true;
  }

  protected override void on_skip()
  {
    base.on_skip();
    // A skipped objective stops counting loot.
    LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
  }

  private void on_loot_acquired_listener(LootEventData loot_event_data)
  {
    if (!is_target(loot_event_data.loot))
    {
      return;
    }

    this.LootEventData = loot_event_data;
    CurrentAcquisition++;

    if (on_objective_progress_change_event != null)
    {
      on_objective_progress_change_event(this);
    }

    if (Progress == 1f)
    {
      LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
      if (on_objective_completed_event_internal != null)
      {
        on_objective_completed_event_internal(false);
      }
    }
    // Reset after both events fire, so the event data is never kept between pickups.
    this.LootEventData = new LootEventData();
  }
}
