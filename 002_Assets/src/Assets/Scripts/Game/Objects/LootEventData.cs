/*
 * Describes one loot event: the loot, its rewards, how it was acquired, the grabs elapsed, and
 * screen and world positions that may be null.
 */
using System.Collections.Generic;
using UnityEngine;

public struct LootEventData
{
    public LootBase loot;
    public List<RewardBase> rewards;
    public AcquisitionType acquisition_type;
    public Vector3? screen_position;
    public Vector3? world_position;
    public int grabs_elapsed;
}
