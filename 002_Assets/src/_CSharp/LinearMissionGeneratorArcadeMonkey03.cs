using System.Linq;
using UnityEngine;

/// <summary>
/// We use this to spawn a specific capsule after players reach a certain point.
/// </summary>
public class LinearMissionGeneratorArcadeMonkey03 : LinearMissionGenerator
{
    private const string SPAWNED_SAVE_KEY = "LinearMissionGeneratorMonkey03::Spawned";

    public static bool Spawned
    {
        get
        {
            return SaveSystem.get_bool(SPAWNED_SAVE_KEY, false);
        }
        private set
        {
            SaveSystem.set_bool(SPAWNED_SAVE_KEY, value);
        }
    }

    public override void on_load()
    {
        base.on_load();

        if (NumMissionsCompleted != 0)
        {
            Spawned = true;
            return;
        }

        MissionSlot slot = MissionManager.Instance.Slots.FirstOrDefault(x => x.Mission != null && x.Mission.UniqueGeneratorID == UniqueGeneratorID);
        if (slot == null || slot.Mission == null)
        {
            // Mission does not exist, where ever the player is on loading game will not be in this spot -> Listen for new mission.
            Mission.on_new_mission_started_event -= on_new_mission_started_listener;
            Mission.on_new_mission_started_event += on_new_mission_started_listener;
            return;
        }

        if (slot.Mission.Objective.Progress < 1f)
        {
            // Save contains current mission and player is not complete with current objective -> Listen for resource changed.
            PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
            PlayerResource.on_resource_changed_event += on_resource_changed_listener;
        }
    }

    private void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
    {
        if (type != PlayerResourceType.CurrencyLimited)
        {
            return;
        }

        if (Statistics.TotalGrabsDepletedCount == 0 && !ProductManager.Instance.HasPurchasedProductIAP)
        {
            return;
        }

        LootPrize prize = PrizeManager.Instance.get_prize("ArcadeMonkey03");
        if (prize == null)
        {
            return;
        }

        // Take advantage of SpawnSource.MissionAction behaviors to not need world positioning. E.G. No forks in the road.
        WorldObjectFactory.Instance.spawn(prize, SpawnSource.MissionAction, true);
        Spawned = true;

        PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
    }

    /// <summary>
    /// An update to mission listener. Use this to passively listen for mission updates 
    /// until we find the mission occurring that is associated with this mission/spawner.
    /// </summary>
    private void on_new_mission_started_listener(Mission mission)
    {
        if (mission.UniqueGeneratorID != UniqueGeneratorID)
        {
            return;
        }

        PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;
        Mission.on_new_mission_started_event -= on_new_mission_started_listener;
    }
}
