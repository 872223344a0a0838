/*
 * A power that, on activation, picks a rolled number of distinct idle world objects and lifts each
 * by m_ascention_delta before passing it to WorldObjectFactory for acquisition. activate computes
 * the count, records the picks in m_targets and starts one staggered coroutine per target, and
 * each coroutine removes its object from m_targets once acquired. Start and end particle effects
 * are pooled in two lists and reused once inactive. on_setup subscribes to machine setup start,
 * which stops every coroutine and resets the targets and effects.
 */
using System.Collections;
using System.Collections.Generic;
using CoreTech.Logging;
using UnityEngine;

public class PowerAcquisitionRandom : PowerBase {
    private const float PARTICLE_SYSTEM_DEACTIVATE_DELAY = 3.0f;

    [SerializeField]
    private Vector3 m_ascention_delta = MathHelper.VECTOR3_ZERO;
    [SerializeField]
    private float m_delay_between_acquisition;
    [SerializeField]
    private int m_num_acquired_base_amount;
    [SerializeField]
    private int m_num_acquired_rolls;
    [SerializeField]
    private float m_num_acquired_roll_base_chance;
    [SerializeField]
    private float m_num_acquired_roll_chance_per_level;
    [SerializeField]
    private float m_ascention_duration;
    [SerializeField]
    private GameObject m_acquire_start_fx_prefab;
    [SerializeField]
    private GameObject m_acquire_end_fx_prefab;

    private List<WorldObject> m_targets = new List<WorldObject>();
    private List<ParticleSystem> m_particle_systems_start = new List<ParticleSystem>();
    private List<ParticleSystem> m_particle_systems_end = new List<ParticleSystem>();
    private bool m_use_primary_sound = true;

    public List<WorldObject> Targets {
        get { return m_targets; }
    }

    public override PowerType PowerType {
        get {
            return global::PowerType.AcquisitionRandom;
        }
    }

    public override void on_setup() {
        base.on_setup();
        Main.on_machine_setup_start_event += on_machine_setup_start_listener;
    }

    public override void activate(PowerActivationType type, int level) {
        base.activate(type, level);

        int num_targets = get_num_targets(level);
        List<WorldObject> new_targets = get_new_targets(num_targets);
        // When the roll gives zero targets or none come back, the power plays no sound and starts
        // no coroutine.
        if (new_targets.Count == 0)
            return;
        m_targets.AddRange(new_targets);

        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.LightCircle);
        // Resetting the flag makes each activation open with the primary sound, and targets then
        // alternate: three targets get primary, secondary, primary at delays 0, d and 2d.
        m_use_primary_sound = true;
        for (int i = 0; i < new_targets.Count; i++) {
            StartCoroutine (acquire_coroutine(new_targets[i], i * m_delay_between_acquisition, m_use_primary_sound ? SoundType.ACKNOWLEDGE_POSITIVE_1 : SoundType.ACKNOWLEDGE_POSITIVE_2));
            m_use_primary_sound = !m_use_primary_sound;
        }
            
    }

    /// <summary>
    /// Starts from the base amount and adds one per passing roll, each roll checking base chance
    /// plus per-level chance times level; base 2, three rolls and 0.2 + 0.1 × 2 = 0.4 gives between
    /// 2 and 5 targets.
    /// </summary>
    private int get_num_targets(int level) {
        int result = m_num_acquired_base_amount;
        for (int i = 0; i < m_num_acquired_rolls; i++) {
            if (GameHelper.chance_check(m_num_acquired_roll_base_chance + (m_num_acquired_roll_chance_per_level * level)))
                result++;
        }
        return result;
    }

    /// <summary>
    /// Picks without replacement by removing each pick from the idle list, and stops once that list
    /// is empty, so fewer than num_targets may be returned.
    /// </summary>
    private List<WorldObject> get_new_targets(int num_targets) {
        List<WorldObject> idle_world_objects = GameHelperPC2.get_idle_world_objects (true);
        List<WorldObject> new_targets = new List<WorldObject>();
        for (int i = 0; i < num_targets; i++) {
            WorldObject random_obj = GameHelper.get_random_entry (idle_world_objects);
            new_targets.Add(random_obj);
            idle_world_objects.Remove(random_obj);
            if (idle_world_objects.Count == 0)
                break;
        }

        return new_targets;
    }

    private IEnumerator acquire_coroutine(WorldObject world_object, float delay, SoundType sound) {
        // A zero ascention duration or a missing object skips the whole effect, so the object is
        // neither moved nor acquired and stays in m_targets until the next machine setup clears
        // it.
        if (world_object == null || m_ascention_duration == 0)
            yield break;

        yield return new WaitForSeconds (delay);
        // After the stagger delay it keeps waiting while the world is paused, so a lift never
        // starts during a pause.
        while (Main.IsWorldPaused)
            yield return new WaitForEndOfFrame();

        Transform world_object_transform = world_object.transform;
        Vector3 start_position = world_object_transform.localPosition;
        Vector3 end_position = start_position + m_ascention_delta;
        ParticleSystem end_fx = null;

        // get next available start particle system
        ParticleSystem start_fx = m_particle_systems_start.Find (x => !x.gameObject.activeSelf);
        if (start_fx == null) {
            start_fx = ((GameObject)Instantiate (m_acquire_start_fx_prefab)).GetComponent<ParticleSystem>();
            m_particle_systems_start.Add(start_fx);
        }
        start_fx.gameObject.SetActive(true);
        start_fx.transform.position = start_position;

        // move object
        world_object.rigidbody.isKinematic = true;
        yield return StartCoroutine(GameHelper.lerp_position_coroutine (world_object_transform, start_position, end_position, m_ascention_duration));

        // The object may have been destroyed during the lift, in which case nothing is acquired,
        // yet the start effect is still deactivated below.
        if (world_object != null) {
            start_fx.Stop(true);

            // get next available end particle system
            end_fx = m_particle_systems_end.Find (x => !x.gameObject.activeSelf);
            if (end_fx == null) {
                end_fx = ((GameObject)Instantiate (m_acquire_end_fx_prefab)).GetComponent<ParticleSystem>();
                m_particle_systems_end.Add(end_fx);
            }
            end_fx.gameObject.SetActive(true);
            end_fx.transform.position = world_object.transform.position;

            world_object.rigidbody.isKinematic = false;
            m_targets.Remove(world_object);
            world_object.AcquisitionType = AcquisitionType.PowerRandomAcquisition;
            MonoBehaviourSingleton<WorldObjectFactory>.Instance.acquire(world_object);
            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(sound);
        }

        // disable particle systems on complete
        yield return new WaitForSeconds(PARTICLE_SYSTEM_DEACTIVATE_DELAY);
        start_fx.gameObject.SetActive(false);
        if (end_fx != null)
            end_fx.gameObject.SetActive(false);
    }

    private void on_machine_setup_start_listener(Machine machine) {
        // Stopping coroutines first means no pending lift carries on into the new machine after
        // the targets and effects are reset.
        StopAllCoroutines();
        m_targets.Clear();
        m_particle_systems_start.ForEach(x => x.gameObject.SetActive(false));
        m_particle_systems_end.ForEach(x => x.gameObject.SetActive(false));
    }
}
