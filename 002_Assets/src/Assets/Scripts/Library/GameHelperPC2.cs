using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameHelperPC2
{
    public static TapjoyEntrySource LastClickedBeforeOfferwall { get; set; }
    public static WebRedirectDestination LastWebRedirectDestination { get; set; }
    public static WebRedirectSource LastWebRedirectSource { get; set; }

    // The closest of the objects within radius of the collider's centre, or null.
    public static WorldObject calculate_closest_collision(Collider collider, List<WorldObject> objects, float radius)
    {
        WorldObject closest = null;
        float closest_distance = radius;
        Vector3 center = collider.bounds.center;

        foreach (WorldObject world_object in objects)
        {
            float distance = Vector3.Distance(center, world_object.Position);
            if (distance <= closest_distance)
            {
                closest = world_object;
                closest_distance = distance;
            }
        }

        return closest;
    }

    public static List<WorldObject> get_close_objects(Collider collider, List<WorldObject> objects, float radius)
    {
        Vector3 center = collider.bounds.center;
        return objects.FindAll(x => Vector3.Distance(center, x.Position) <= radius);
    }

    // Objects carried by the claw: those in its grip and those its magnet pulls.
    public static List<WorldObject> get_busy_world_objects()
    {
        ClawLogic claw = ClawManager.Current;
        List<WorldObject> busy = new List<WorldObject>(claw.GripDetector.Collisions);

        if (claw.EffectMagnet != null)
        {
            busy.AddRange(claw.EffectMagnet.PulledObjects);
        }

        return busy;
    }

    // Spawned objects that are not busy; optionally also leaving out those a power is already taking.
    public static List<WorldObject> get_idle_world_objects(bool exclude_power_targets = false)
    {
        List<WorldObject> excluded = get_busy_world_objects();

        if (exclude_power_targets)
        {
            PowerTornado tornado = MonoBehaviourSingleton<PowerManager>.Instance.get_power(PowerType.Tornado) as PowerTornado;
            if (tornado != null)
            {
                excluded.AddRange(tornado.PulledObjects);
            }

            PowerAcquisitionRandom acquisition = MonoBehaviourSingleton<PowerManager>.Instance.get_power(PowerType.AcquisitionRandom) as PowerAcquisitionRandom;
            if (acquisition != null)
            {
                excluded.AddRange(acquisition.Targets);
            }
        }

        return MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.FindAll(x => !excluded.Contains(x));
    }

    // Where a point of the world shows on the UI: projected by the game camera, placed in the UI camera's space.
    public static Vector2 screen_position(this Transform transform, Vector3 offset = default(Vector3))
    {
        Vector3 position = Main.Camera.WorldToScreenPoint(transform.position + offset);
        return UICamera.mainCamera.ScreenToWorldPoint(position);
    }

    // The day a login counts for: the date without its time of day.
    public static DateTime convert_to_check_in_date(DateTime date)
    {
        return date.Date;
    }

    public static LootBase get_loot(string loot_id)
    {
        LootBase loot = MonoBehaviourSingleton<PrizeManager>.Instance.get_prize(loot_id);
        return loot != null ? loot : MonoBehaviourSingleton<CapsuleManager>.Instance.get_capsule(loot_id);
    }

    public static int total_change_amount(PlayerResourceChangeData[] resources, PlayerResourceType type)
    {
        int total = 0;

        foreach (PlayerResourceChangeData resource in resources)
        {
            if (resource.ResourceType == type)
            {
                total += resource.ChangeAmount;
            }
        }

        return total;
    }
}
