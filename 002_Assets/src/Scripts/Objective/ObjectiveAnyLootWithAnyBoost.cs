/*
 * Objective of type AnyLootWithAnyBoost; loot counts as a target while the BoostManager reports
 * any active boost, and otherwise only when it is a LootCapsuleBoost.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveAnyLootWithAnyBoost : ObjectiveAcquisitionLootBase
{
  public ObjectiveAnyLootWithAnyBoost(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition)
    : base(ObjectiveType.AnyLootWithAnyBoost, objective_generator_id, base_skip_cost, required_acquisition)
  {
  }

  public ObjectiveAnyLootWithAnyBoost(string save_key)
    : base(save_key)
  {
  }

  public override bool is_target(LootBase loot_base)
  {
    // Any active boost counts
    if (MonoBehaviourSingleton<BoostManager>.Instance.get_active_boosts().Count > 0)
    {
      // The loot argument is ignored on this path, so any loot qualifies once a boost is active.
      return true;
    }
    // Header capsules with boosts count
    return loot_base is LootCapsuleBoost;
  }
}
