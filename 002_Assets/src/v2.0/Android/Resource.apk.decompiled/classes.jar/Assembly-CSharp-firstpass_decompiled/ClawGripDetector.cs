/*
 * Tracks which WorldObjects are inside a sphere trigger on this object, keeping one list entry per
 * object and raising enter and exit events only when the list actually changes. Objects that the
 * factory reports as collected are removed without an exit event. Queries for the closest or
 * nearby objects are passed to GameHelperPC2 with the sphere's current radius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClawGripDetector : MonoBehaviour
{
    private SphereCollider m_collider;

    private List<WorldObject> m_collision_list = new List<WorldObject>();

    public event Action<WorldObject> on_object_entered_event;

    public event Action<WorldObject> on_object_exited_event;

    /// <summary>
    /// Captured in Awake before any caller changes Radius, so it can be used to restore the
    /// collider's size.
    /// </summary>
    public float OriginalRadius { get; private set; }

    public List<WorldObject> Collisions
    {
        get
        {
            return this.m_collision_list;
        }
        private set
        {
            this.m_collision_list = value;
        }
    }

    /// <summary>
    /// Counts only tracked objects, which may include entries that left without an exit callback.
    /// </summary>
    public bool IsColliding
    {
        get
        {
            return this.m_collision_list.Count > 0;
        }
    }

    public float Radius
    {
        get
        {
            return this.m_collider.radius;
        }
        set
        {
            this.m_collider.radius = value;
        }
    }

    /// <summary>
    /// Only colliders on the WorldObject layer that carry a WorldObject component are tracked.
    /// Duplicate enters are ignored, so the event fires once per object.
    /// </summary>
    public void OnTriggerEnter(Collider trigger)
    {
        if (trigger.gameObject.layer != LayerDefinitions.WorldObject)
        {
            return;
        }
        WorldObject component = trigger.gameObject.GetComponent<WorldObject>();
        if (component == null)
        {
            return;
        }
        if (!this.Collisions.Contains(component))
        {
            this.Collisions.Add(component);
            if (this.on_object_entered_event != null)
            {
                this.on_object_entered_event(component);
            }
        }
    }

    public void OnTriggerExit(Collider trigger)
    {
        if (trigger.gameObject.layer != LayerDefinitions.WorldObject)
        {
            return;
        }
        WorldObject component = trigger.gameObject.GetComponent<WorldObject>();
        if (component == null)
        {
            return;
        }
        // The exit event fires only if the object was actually in the list.
        if (this.Collisions.Remove(component) && this.on_object_exited_event != null)
        {
            this.on_object_exited_event(component);
        }
    }

    /// <summary>
    /// The multiplier scales the current radius for this query only. Example: radius 2 with
    /// multiplier 1.5 searches within 3.
    /// </summary>
    public WorldObject get_closest_object(float radius_multiplier = 1f)
    {
        return GameHelperPC2.calculate_closest_collision(this.m_collider, this.Collisions, this.Radius * radius_multiplier);
    }

    public List<WorldObject> get_close_objects()
    {
        return GameHelperPC2.get_close_objects(this.m_collider, this.Collisions, this.Radius);
    }

    /// <summary>
    /// Drops collected objects so they are not returned by later queries. No exit event is raised
    /// for them.
    /// </summary>
    private void on_world_object_collected_listener(WorldObject world_object)
    {
        if (this.Collisions.Count > 0)
        {
            this.Collisions.Remove(world_object);
        }
    }

    private void Awake()
    {
        // Requires a SphereCollider on the same object. Radius and the queries read it directly.
        this.m_collider = base.GetComponent<SphereCollider>();
        this.OriginalRadius = this.Radius;
        WorldObjectFactory.on_world_object_collected_event += new Action<WorldObject>(this.on_world_object_collected_listener);
    }

    private void OnDestroy()
    {
        // Unsubscribing with a new delegate works because delegates for the same method and
        // instance compare equal.
        WorldObjectFactory.on_world_object_collected_event -= new Action<WorldObject>(this.on_world_object_collected_listener);
    }
}
