/*
 * Plain counters for mission assistance. Save and load each handle four ints under keys built by
 * appending a fixed suffix to the caller's key, so one save key holds one record. Values that are
 * missing load as 0.
 */
using UnityEngine;

public class MissionAssistanceData
{
    const string GRAB_THRESHOLD_SAVE_KEY = "::GrabThreshold";
    const string GRAB_COUNT_SAVE_KEY = "::GrabCount";
    const string SPAWN_COUNT_SAVE_KEY = "::SpawnCount";
    const string SPAWN_MAX_SAVE_KEY = "::SpawnMax";

    public int GrabThreshold;
    public int GrabCount;
    public int SpawnCount;
    public int SpawnMax;

    public void save(string save_key)
    {
        SaveSystem.set_int(save_key + GRAB_THRESHOLD_SAVE_KEY, GrabThreshold);
        SaveSystem.set_int(save_key + GRAB_COUNT_SAVE_KEY, GrabCount);
        SaveSystem.set_int(save_key + SPAWN_COUNT_SAVE_KEY, SpawnCount);
        SaveSystem.set_int(save_key + SPAWN_MAX_SAVE_KEY, SpawnMax);
    }

    public void load(string save_key)
    {
        // A record that was never saved loads with SpawnMax 0, so MissionAssistance.on_setup will
        // not subscribe for it.
        GrabThreshold = SaveSystem.get_int(save_key + GRAB_THRESHOLD_SAVE_KEY, 0);
        GrabCount = SaveSystem.get_int(save_key + GRAB_COUNT_SAVE_KEY, 0);
        SpawnCount = SaveSystem.get_int(save_key + SPAWN_COUNT_SAVE_KEY, 0);
        SpawnMax = SaveSystem.get_int(save_key + SPAWN_MAX_SAVE_KEY, 0);
    }
}
