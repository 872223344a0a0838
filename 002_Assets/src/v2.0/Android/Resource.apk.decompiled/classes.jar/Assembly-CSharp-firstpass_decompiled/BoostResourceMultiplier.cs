/*
 * Runs a resource multiplier boost that adds an effect material to resource-capsule world objects
 * and animates the material's float properties while the boost is active. Activation and a world
 * reload start the effect coroutine, and newly spawned capsules get the material while active. The
 * coroutine loops through the configured interpolations until it finds the boost inactive. It then
 * removes the material from all spawned resource capsules.
 */
using System;
using System.Collections;
using UnityEngine;

public class BoostResourceMultiplier : Boost
{
    [SerializeField]
    private Material m_effect_material;

    [SerializeField]
    private MaterialPropertyFloatInterpolationData[] m_float_interpolations;

    /// <summary>
    /// True while the animation loop runs; it keeps a second coroutine from starting another loop.
    /// </summary>
    private bool m_effect_coroutine_active;

    public override void activate(BoostActivationType type, float? time = null)
    {
        base.activate(type, time);
        // Each activation re-applies the material even if the loop is already running.
        base.StartCoroutine(this.resource_capsule_effect_coroutine());
    }

    private void add_effect_material(WorldObject world_object)
    {
        // Only resource-capsule loot receives the material.
        if (!(world_object.LootReference is LootCapsuleResource))
        {
            return;
        }
        world_object.add_material(this.m_effect_material);
    }

    private void remove_effect_material()
    {
        // Walks every spawned object, so capsules that picked up the material at any point lose
        // it.
        foreach (WorldObject spawnedObject in MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects)
        {
            if (spawnedObject.LootReference is LootCapsuleResource)
            {
                spawnedObject.remove_material(this.m_effect_material);
            }
        }
    }

    private IEnumerator resource_capsule_effect_coroutine()
    {
        // The material is added before the guard below, so a repeated call still covers newly
        // present capsules without starting a second loop.
        MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.ForEach(delegate(WorldObject x)
        {
            this.add_effect_material(x);
        });
        // With no interpolations the material is added but never animated or removed here.
        if (this.m_effect_coroutine_active || this.m_float_interpolations.Length == 0)
        {
            yield break;
        }
        this.m_effect_coroutine_active = true;
        while (this.m_effect_coroutine_active)
        {
            // All interpolations but the last start side by side; only the last is awaited, so one
            // cycle lasts as long as the last interpolation.
            for (int i = 0; i < this.m_float_interpolations.Length - 1; i++)
            {
                base.StartCoroutine(this.m_float_interpolations[i].interpolate_coroutine(this.m_effect_material));
            }
            yield return base.StartCoroutine(this.m_float_interpolations[this.m_float_interpolations.Length - 1].interpolate_coroutine(this.m_effect_material));
            // Activity is checked only at the end of each cycle, so the effect can outlast the
            // boost by up to one cycle.
            if (!base.IsActive)
            {
                this.m_effect_coroutine_active = false;
                this.remove_effect_material();
                break;
            }
        }
    }

    private void on_object_spawned_listener(WorldObject world_object)
    {
        if (!base.IsActive)
        {
            return;
        }
        this.add_effect_material(world_object);
    }

    private void on_objects_loaded_listener()
    {
        if (!base.IsActive)
        {
            return;
        }
        // Objects loaded in bulk go through the full coroutine, which adds the material and
        // resumes the loop if needed.
        base.StartCoroutine(this.resource_capsule_effect_coroutine());
    }

    private void on_world_object_untargeted_listener(WorldObject obj)
    {
        if (!base.IsActive)
        {
            return;
        }
        this.add_effect_material(obj);
    }

    protected override void Awake()
    {
        base.Awake();
        // Spawned objects get the material one by one; a bulk load runs the coroutine instead.
        WorldObjectFactory.on_object_spawned_event += new Action<WorldObject>(this.on_object_spawned_listener);
        WorldObjectFactory.on_objects_loaded_event += new Action(this.on_objects_loaded_listener);
    }
}
