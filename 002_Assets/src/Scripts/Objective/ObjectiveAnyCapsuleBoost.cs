/*
 * An acquisition objective that counts each acquired capsule-boost loot, using the shared loot
 * listener for progress and completion.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveAnyCapsuleBoost : ObjectiveAcquisitionLootBase
{
  public ObjectiveAnyCapsuleBoost(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition)
    : base(ObjectiveType.AnyCapsuleBoost, objective_generator_id, base_skip_cost, required_acquisition)
  {
  }

  public ObjectiveAnyCapsuleBoost(string save_key)
    : base(save_key)
  {
  }

  public override bool is_target(LootBase loot_base)
  {
    return loot_base is LootCapsuleBoost;
  }
}
