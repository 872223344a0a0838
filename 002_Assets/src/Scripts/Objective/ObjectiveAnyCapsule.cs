/*
 * Objective of type AnyCapsule whose target test accepts only loot that is a LootCapsule or
 * derives from it; one constructor takes generator data and the other passes a save key to the
 * base.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveAnyCapsule : ObjectiveAcquisitionLootBase
{
  public ObjectiveAnyCapsule(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition)
    : base(ObjectiveType.AnyCapsule, objective_generator_id, base_skip_cost, required_acquisition)
  {
  }

  public ObjectiveAnyCapsule(string save_key)
    : base(save_key)
  {
  }

  public override bool is_target(LootBase loot_base)
  {
    return loot_base is LootCapsule;
  }
}
