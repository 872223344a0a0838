/*
 * Objective of type AnyLoot whose target test accepts every loot object without inspecting it.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveAnyLoot : ObjectiveAcquisitionLootBase
{
  public ObjectiveAnyLoot(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition)
    : base(ObjectiveType.AnyLoot, objective_generator_id, base_skip_cost, required_acquisition)
  {
  }

  public ObjectiveAnyLoot(string save_key)
    : base(save_key)
  {
  }

  public override bool is_target(LootBase loot_base)
  {
    // Even a null argument returns true here.
    return true;
  }
}
