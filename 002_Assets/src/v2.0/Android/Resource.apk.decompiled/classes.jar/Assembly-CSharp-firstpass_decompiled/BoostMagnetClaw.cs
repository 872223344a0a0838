/*
 * Handles a magnet claw boost, which shows a magnet effect and pull sound on the current claw and
 * supplies weights and counts for dropping grabbed objects. Activation of the ClawBonus type
 * starts the effect at once. Otherwise a grip from ClawLogic starts it while the boost is active,
 * and a failed grip, the claw opening or an object lost on return stops it. The handlers are
 * attached to ClawLogic's static events in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoostMagnetClaw : Boost
{
    [SerializeField]
    private float m_magnet_strength;

    [SerializeField]
    private int m_objects_grabbed;

    /// <summary>
    /// Pool of drop entries, handed to WeightedObjectHelper by get_random_objects_to_drop.
    /// </summary>
    [SerializeField]
    private MagnetEffectDropData[] m_drop_data;

    /// <summary>
    /// Configured weights that get_object_drop_weight returns for each capsule loot kind.
    /// </summary>
    [SerializeField]
    private int m_capsule_resource_weight;

    [SerializeField]
    private int m_capsule_boost_weight;

    [SerializeField]
    private int m_capsule_claw_weight;

    public float MagnetStrength
    {
        get
        {
            return this.m_magnet_strength;
        }
    }

    public int ObjectsGrabbed
    {
        get
        {
            return this.m_objects_grabbed;
        }
    }

    public override void activate(BoostActivationType type, float? time = null)
    {
        base.activate(type, time);
        // Only the ClawBonus activation starts the effect right away; other activation types wait
        // for the next grip.
        if (type == BoostActivationType.ClawBonus)
        {
            ClawManager.Current.EffectMagnet.start_effect();
            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.MagnetPull, 0f);
        }
    }

    public int get_random_objects_to_drop()
    {
        // Returns the ObjectsDropped count of whichever entry the helper picks from m_drop_data.
        return WeightedObjectHelper.get_random_weighted_entry<MagnetEffectDropData>(this.m_drop_data).ObjectsDropped;
    }

    public int get_object_drop_weight(WorldObject world_object)
    {
        // A LootPrize is checked first and weighs its Rarity cast to int; capsule kinds use their
        // configured weights, and any other loot gives 0.
        LootPrize lootPrize = world_object.LootReference as LootPrize;
        if (lootPrize != null)
        {
            return (int)lootPrize.Rarity;
        }
        if (world_object.LootReference is LootCapsuleResource)
        {
            return this.m_capsule_resource_weight;
        }
        if (world_object.LootReference is LootCapsuleBoost)
        {
            return this.m_capsule_boost_weight;
        }
        if (world_object.LootReference is LootCapsuleClaw)
        {
            return this.m_capsule_claw_weight;
        }
        return 0;
    }

    private void on_grip_listener(List<WorldObject> world_objects)
    {
        // A grip restarts the effect only while this boost is active.
        if (!base.IsActive)
        {
            return;
        }
        ClawManager.Current.EffectMagnet.start_effect();
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.MagnetPull, 0f);
    }

    private void on_grip_failed_listener(WorldObject world_object)
    {
        // Stopping is not gated on IsActive, so an effect started earlier still ends after the
        // boost has expired.
        ClawManager.Current.EffectMagnet.stop_effect();
    }

    private void on_claw_state_change_listener(ClawState claw_state)
    {
        // The effect stops only when the claw is opening or has lost its object on return; other
        // states leave it running.
        if (claw_state != ClawState.Opening && claw_state != ClawState.ObjectLostOnReturn)
        {
            return;
        }
        ClawManager.Current.EffectMagnet.stop_effect();
    }

    protected override void Awake()
    {
        base.Awake();
        ClawLogic.on_grip_event += new Action<List<WorldObject>>(this.on_grip_listener);
        ClawLogic.on_grip_failed_event += new Action<WorldObject>(this.on_grip_failed_listener);
        ClawLogic.on_claw_state_change_event += new Action<ClawState>(this.on_claw_state_change_listener);
    }
}
