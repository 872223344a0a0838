/*
 * Drives a claw-machine claw by scrubbing one close animation clip by hand and running a small
 * state machine fed by rope state events. A rope reaching the bottom starts a close. Reaching the
 * top chooses between reopening, instant collection or carrying the catch, and reaching the bin
 * reopens the claw. Each close may plan a random forced failure as a slip during the lift or the
 * return. The slip either reopens the claw gradually or switches colliders off once the planned
 * distance is covered. Static events report state changes, grips, failed grips, exited objects and
 * travel progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClawLogic : MonoBehaviour
{
    /// <summary>
    /// Chooses how a planned slip shows: the claw slowly reopening, colliders switched off once, or
    /// both, where the reopening stops after the colliders are dropped.
    /// </summary>
    private enum ForceFailureMode
    {
        ClawOpening, CollidersDisabling, ClawOpeningAndCollidersDisabling
    }

    private const float GRIP_SPEED = 4.0f;
    private const float SELECTION_DELAY = 0.1f;
    private const float DROP_DELAY = 0.75f;
    private const float GRIP_DELAY = 0.25f;
    private const float TARGETER_DELAY = 0.5f;
    /// <summary>
    /// Doubles the grip detector radius under a guaranteed grip, and is the factor passed to
    /// get_closest_object when grip assist picks its target.
    /// </summary>
    private const float GUARANTEE_FACTOR = 2.0f;
    /// <summary>
    /// Factor passed to get_closest_object when choosing the item whose Difficulty scales the
    /// forced failure chance.
    /// </summary>
    private const float ITEM_SELECTION_RADIUS_MULTIPLIER = 1.75f;

    public static event Action<ClawState> on_claw_state_change_event;
    public static event Action<List<WorldObject>> on_grip_event;
    public static event Action<WorldObject> on_grip_failed_event;
    public static event Action<WorldObject> on_object_exited_event;
    public static event Action<ClawWaitingData> on_grab_progress_changed_event;

    /// <summary>
    /// One-shot switch: when set, the next close skips calculate_forced_failure, and close clears
    /// it either way.
    /// </summary>
    public bool DisableNextForcedFailureCheck { get; set; }

    public float MinOpen
    {
        get { return m_min_open; }
    }

    public float MaxClose
    {
        get { return m_max_close; }
    }

    public string CloseClipName
    {
        get { return m_close_clip.name; }
    }

    public ClawState State
    {
        get { return m_state; }
    }

    /// <summary>
    /// True only in a state other than Idle, Closing or Opening while the grip detector still
    /// reports a collision.
    /// </summary>
    public bool IsHoldingSomething
    {
        get
        {
            return (m_state != ClawState.Idle && m_state != ClawState.Closing && m_state != ClawState.Opening && GripDetector.IsColliding);
        }
    }

    public ClawGripDetector GripDetector
    {
        get { return m_grip_detector; }
    }

    public EffectMagnet EffectMagnet
    {
        get { return m_effect_magnet; }
    }

    public Vector3 GripAssistPosition
    {
        get { return m_grip_assist_position.position; }
    }

    /// <summary>
    /// Picks the rate for the player's level, clamped to the array bounds; with five rates, level 7
    /// reads index 4 and a negative level reads index 0.
    /// </summary>
    public float GrabFailRate
    {
        get { return ABVariables.GRAB_FAIL_RATES.Value[Mathf.Clamp(MonoBehaviourSingleton<Player>.Instance.Level, 0, ABVariables.GRAB_FAIL_RATES.Value.Length - 1)]; }
    }

    /// <summary>
    /// Forces the next grab to succeed: close() then skips the failure roll and turns grip assist
    /// on, and update_waiting pins any target to the assist point. reset_claw_for_drop restores the
    /// radius, and close() calls it, so the doubled radius lasts only until then; the flag itself
    /// is cleared only by open().
    /// </summary>
    public void guarantee_next_grip(WorldObject world_object = null)
    {
        if (world_object != null)
        {
            m_grip_target_object = world_object;
        }
        m_guarantee_next_grip = true;
        GripDetector.Radius = GripDetector.OriginalRadius * GUARANTEE_FACTOR;
    }

    [SerializeField, Range(0.1f, 3)]
    private float m_close_delay = 0.1f;
    [SerializeField, Range(0.1f, 3)]
    private float m_close_speed = 0.1f;
    [Range(0.1f, 3)]
    [SerializeField]
    private float m_open_speed = 0.1f;
    [Range(0.1f, 3), SerializeField]
    private float m_slip_speed = 0.1f;
    [SerializeField]
    private Transform m_center_of_mass;
    [SerializeField]
    private ClawGripDetector m_grip_detector;
    [SerializeField]
    private Transform m_rope_attach;
    [SerializeField]
    private Animation m_animation;
    [SerializeField]
    private AnimationClip m_close_clip;
    [SerializeField]
    private List<Collider> m_arm_colliders;
    [SerializeField]
    private List<Collider> m_assist_colliders;
    [SerializeField]
    private Transform m_grip_assist_position;
    [SerializeField]
    private EffectMagnet m_effect_magnet;
    [SerializeField]
    private GameObject m_instant_collect_fx_prefab;
    [SerializeField, Range(0.0f, 1.0f)]
    private float m_grip_assist_chance;
    [SerializeField, Range(0.0f, 1.0f)]
    private float m_slip_open_min;
    [Range(0.0f, 1.0f), SerializeField]
    private float m_min_open;
    [Range(0.0f, 1.0f), SerializeField]
    private float m_max_close;
    /// <summary>
    /// Weight of the rope's distance from the bin in the forced failure chance; 0 makes distance
    /// irrelevant.
    /// </summary>
    [SerializeField, Range(0.00f, 1.0f)]
    private float m_distance_modifier;
    /// <summary>
    /// Bias values handed to MathHelperPC2.random_biased_lerp when sampling slip points for the
    /// lift, the return and the lift-or-return choice.
    /// </summary>
    [Range(0.01f, 4), SerializeField]
    private float m_claw_drop_lift_distance_bias = 2;
    [Range(0.01f, 4), SerializeField]
    private float m_claw_drop_return_distance_bias = 2.7f;
    [Range(0.01f, 4), SerializeField]
    private float m_claw_drop_combined_distance_bias = 2.4f;
    [Range(0.01f, 4), SerializeField]
    private float m_respond_to_slip_delay;
    [SerializeField]
    private ForceFailureMode m_force_failure_mode;
    private Vector3 m_default_position = MathHelper.VECTOR3_ZERO;
    private Rigidbody m_rigidbody;
    private ClawState m_state;
    private WorldObject m_grip_target_object;
    private ClawWaitingData m_claw_waiting_data = new ClawWaitingData();

    /// <summary>
    /// Distance over which a planned slip goes from no progress to full progress; 0 when no slip is
    /// planned.
    /// </summary>
    private float m_distance_until_slipping;
    /// <summary>
    /// Horizontal distance from the rope to the acquisition bin centre at close time, the reference
    /// for return slip progress.
    /// </summary>
    private float m_last_grab_distance;
    private float m_slip_open_min_time;
    /// <summary>
    /// The claw's openness lives only in the clip time, between m_min_open_time (open) and
    /// m_close_time (closed).
    /// </summary>
    private float m_close_time;
    private float m_min_open_time;
    private float m_time_until_close;
    private bool m_slip_during_lift;
    private bool m_slip_during_return;
    private bool m_guarantee_next_grip;
    private bool m_grip_assist_active;
    /// <summary>
    /// Set once force_object_to_fall has run for this drop, so colliders are dropped only once.
    /// </summary>
    private bool m_collider_slip_applied;
    private float m_open_start_time;
    /// <summary>
    /// Guards object_lost_coroutine against running twice at once.
    /// </summary>
    private bool m_object_lost_coroutine_active;

    /// <summary>
    /// Cancels any pending acquire or object-lost coroutine, forgets the target and guarantee, and
    /// opens from the current clip time, which update_opening then uses as its upper bound.
    /// </summary>
    public void open()
    {
        StopAllCoroutines();
        m_object_lost_coroutine_active = false;
        m_grip_target_object = null;
        m_guarantee_next_grip = false;

        reset_claw_for_drop();
        m_open_start_time = m_animation[m_close_clip.name].time;
        set_state(ClawState.Opening);
    }

    /// <summary>
    /// Reset runs first so a previous slip plan is cleared before calculate_forced_failure may set
    /// a new one; grip assist is rolled by chance or forced by a guarantee.
    /// </summary>
    private void close()
    {
        set_state(ClawState.Closing);
        reset_claw_for_drop();
        m_time_until_close = m_close_delay;
        m_grip_assist_active = GameHelper.chance_check(m_grip_assist_chance) || m_guarantee_next_grip;
        // Totals use the same measures update_waiting uses for the remaining distances, so
        // listeners can divide one by the other.
        m_claw_waiting_data.VerticalTotalTravelDistance = MonoBehaviourSingleton<Rope>.Instance.DistanceLeftToRaise;
        m_claw_waiting_data.HorizontalTotalTravelDistance = Vector2.Distance(MonoBehaviourSingleton<Rope>.Instance.XZ, MachineManager.CurrentLogic.RopeLimitBinXZ);
        if (!DisableNextForcedFailureCheck && !m_guarantee_next_grip)
        {
            calculate_forced_failure();
        }
        DisableNextForcedFailureCheck = false;
    }

    /// <summary>
    /// Counts down the close delay, then moves the clip toward m_close_time at m_close_speed;
    /// reaching it reports every object in the detector as a claw grab and waits for the raise.
    /// </summary>
    private void update_closing()
    {
        if (m_time_until_close > 0)
        {
            m_time_until_close -= Time.deltaTime;
        }
        else
        {
            m_animation[m_close_clip.name].time = Mathf.Clamp(m_animation[m_close_clip.name].time + Time.deltaTime * m_close_speed, m_min_open_time, m_close_time);

            if (m_grip_assist_active)
            {
                // The assist target is picked once and made kinematic so physics does not fight
                // the pull.
                if (m_grip_target_object == null)
                {
                    m_grip_target_object = GripDetector.get_closest_object(GUARANTEE_FACTOR);
                    if (m_grip_target_object != null)
                    {
                        m_grip_target_object.IsKinematic = true;
                    }
                }

                if (m_grip_target_object != null)
                {
                    // The lerp factor is how far the claw has closed; with min 0.2, close 1.8 and
                    // time 1.0 it is 0.5. At full close the factor is 1, which puts the object
                    // exactly on the assist point.
                    m_grip_target_object.Position = Vector3.Lerp(m_grip_target_object.Position, GripAssistPosition, (m_animation[m_close_clip.name].time - m_min_open_time) / (m_close_time - m_min_open_time));
                }
            }

            if (m_animation[m_close_clip.name].time >= m_close_time)
            {
                if (m_grip_assist_active && m_grip_target_object != null)
                {
                    m_grip_target_object.IsKinematic = false;
                }

                List<WorldObject> close_objects = GripDetector.get_close_objects();
                close_objects.ForEach(x => { x.AcquisitionType = AcquisitionType.ClawGrab; });
                if (on_grip_event != null)
                {
                    on_grip_event(close_objects);
                }
                set_state(ClawState.WaitingForRaise);
            }
        }
    }

    /// <summary>
    /// Called when the rope reaches the top; a target that left the detector is replaced by the
    /// closest object still in it, possibly null.
    /// </summary>
    private void on_rope_waiting_at_top()
    {
        if (!GripDetector.get_close_objects().Contains(m_grip_target_object))
        {
            m_grip_target_object = GripDetector.get_closest_object(1);
        }

        // Keeps a lift slip active on the return too, since slip() checks the flag matching the
        // current state.
        if (m_slip_during_lift)
        {
            m_slip_during_return = true;
        }

        // An empty claw reopens at once, instant-collection loot is collected when a magnet exists
        // and is idle, and anything else is carried to the bin.
        if (!GripDetector.IsColliding)
        {
            open();
        }
        else if (m_grip_target_object != null && m_grip_target_object.LootReference.IsInstantCollection && m_effect_magnet != null && !m_effect_magnet.IsActive)
        {
                StartCoroutine(acquire_coroutine(m_grip_target_object));
        }
        else
        {
            set_state(ClawState.WaitingForReturn);
        }
    }

    /// <summary>
    /// Spawns the collect effect at the object, opens the claw, hands the object to
    /// WorldObjectFactory and plays one of two sounds at even odds, then destroys the effect after
    /// its duration.
    /// </summary>
    private System.Collections.IEnumerator acquire_coroutine(WorldObject world_object)
    {
        if (world_object == null)
        {
            yield break;
        }

        ParticleSystem end_fx = null;
        if (m_instant_collect_fx_prefab != null)
        {
            end_fx = (Instantiate(m_instant_collect_fx_prefab) as GameObject).GetComponent<ParticleSystem>();
            end_fx.gameObject.SetActive(true);
            end_fx.transform.position = world_object.transform.position;
        }

        set_state(ClawState.Opening);
        world_object.AcquisitionType = AcquisitionType.ClawGrabInstant;
        MonoBehaviourSingleton<WorldObjectFactory>.Instance.acquire(world_object);
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(UnityEngine.Random.value < 0.5f ? SoundType.ClawInstantCollect1 : SoundType.ClawInstantCollect2);

        if (end_fx == null)
        {
            yield break;
        }
        yield return new WaitForSeconds(end_fx.duration);
        Destroy(end_fx.gameObject);
    }

    /// <summary>
    /// Scrubs the clip back at m_open_speed, never past the time opening began, and goes idle at
    /// the open limit.
    /// </summary>
    private void update_opening()
    {
        if (m_animation[m_close_clip.name].time > m_min_open_time)
        {
            m_animation[m_close_clip.name].time = Mathf.Clamp(m_animation[m_close_clip.name].time - Time.deltaTime * m_open_speed,
                                                              m_min_open_time, m_open_start_time);
        }
        else
        {
            set_state(ClawState.Idle);
        }
    }

    private void update_waiting()
    {
        m_claw_waiting_data.VerticalDistanceRemaining = MonoBehaviourSingleton<Rope>.Instance.DistanceLeftToRaise;
        m_claw_waiting_data.HorizontalDistanceRemaining = Vector2.Distance(MonoBehaviourSingleton<Rope>.Instance.XZ, MachineManager.CurrentLogic.RopeLimitBinXZ);

        // A guaranteed target is pinned each frame, and that branch also keeps any slip from
        // running.
        if (m_guarantee_next_grip && m_grip_target_object != null)
        {
            m_grip_target_object.Position = GripAssistPosition;
        }
        else if (m_slip_during_lift || m_slip_during_return)
        {
            slip();
        }

        if (on_grab_progress_changed_event != null)
        {
            on_grab_progress_changed_event(m_claw_waiting_data);
        }
    }

    /// <summary>
    /// Progress is the distance covered since the slip began counting, divided by
    /// m_distance_until_slipping. On the lift that is distance raised, so 4 raised of a planned 8
    /// gives 0.5. On the return it is distance gained toward the bin centre since the grab, plus
    /// MinDropDistance. Outside the matching state progress stays 0.
    /// </summary>
    private void slip()
    {
        float distance_progress_till_slip = 0;
        if (m_slip_during_lift && m_state == ClawState.WaitingForRaise)
        {
            distance_progress_till_slip = (MonoBehaviourSingleton<Rope>.Instance.DistanceBottomTop - MonoBehaviourSingleton<Rope>.Instance.DistanceLeftToRaise) / m_distance_until_slipping;
        }
        else if (m_slip_during_return && m_state == ClawState.WaitingForReturn)
        {
            float current_distance_xz = Vector2.Distance(MonoBehaviourSingleton<Rope>.Instance.XZ, MachineManager.CurrentLogic.AcquisitionBinCenterXZ);
            distance_progress_till_slip = (m_last_grab_distance - current_distance_xz + MonoBehaviourSingleton<Rope>.Instance.MinDropDistance) / m_distance_until_slipping;
        }

        if (m_force_failure_mode == ForceFailureMode.ClawOpening || (m_force_failure_mode == ForceFailureMode.ClawOpeningAndCollidersDisabling && !m_collider_slip_applied))
        {
            // Reopening speed grows with progress up to m_slip_speed at 1, but the clip never goes
            // below m_slip_open_min_time.
            float time = m_animation[m_close_clip.name].time - Time.deltaTime * (Mathf.Clamp01(distance_progress_till_slip) * m_slip_speed);
            m_animation[m_close_clip.name].time = Mathf.Clamp(time, m_slip_open_min_time, m_close_time);
        }

        if (m_force_failure_mode == ForceFailureMode.CollidersDisabling || m_force_failure_mode == ForceFailureMode.ClawOpeningAndCollidersDisabling)
        {
            if (distance_progress_till_slip >= 1 && !m_collider_slip_applied)
            {
                force_object_to_fall();
                m_collider_slip_applied = true;
            }
        }
    }

    /// <summary>
    /// On the return the state becomes ObjectLostOnReturn, so the exit listener reopens after a
    /// delay; the assist colliders and the single arm nearest the camera are switched off.
    /// </summary>
    private void force_object_to_fall()
    {
        if (m_state == ClawState.WaitingForReturn)
        {
            set_state(ClawState.ObjectLostOnReturn);
        }
        m_assist_colliders.ForEach(x => x.enabled = false);
        // Starts at MaxValue so the first arm is always taken; an empty list disables no arm.
        float dist = float.MaxValue;

        Collider closest_collider = null;
        foreach (Collider arm in m_arm_colliders)
        {
            float arm_dist = Vector3.Distance(arm.transform.position, Main.Camera.transform.position);
            if (arm_dist < dist)
            {
                dist = arm_dist;
                closest_collider = arm;
            }
        }

        if (closest_collider != null)
        {
            closest_collider.enabled = false;
        }
        refresh_center_of_mass();
    }

    /// <summary>
    /// A second start while one is waiting returns at once; open() also clears the flag.
    /// </summary>
    private System.Collections.IEnumerator object_lost_coroutine()
    {
        if (m_object_lost_coroutine_active)
        {
            yield break;
        }
        m_object_lost_coroutine_active = true;
        yield return new WaitForSeconds(m_respond_to_slip_delay);
        open();
        m_object_lost_coroutine_active = false;
    }

    /// <summary>
    /// Outside closing, an object that leaves while not above the bin counts as exited, and as a
    /// failed grip if the detector is now empty.
    /// </summary>
    private void on_object_exited_listener(WorldObject world_object)
    {
        if (m_state != ClawState.Closing && !MachineManager.CurrentLogic.is_above_bin(world_object.transform.position))
        {
            if (on_object_exited_event != null)
            {
                on_object_exited_event(world_object);
            }
            if (!GripDetector.IsColliding && on_grip_failed_event != null)
            {
                on_grip_failed_event(world_object);
            }
        }

        // A lost object on return reopens after a delay; an ordinary return reopens at once once
        // nothing is held.
        if (m_state == ClawState.ObjectLostOnReturn)
        {
            StartCoroutine(object_lost_coroutine());
        }
        else if (m_state == ClawState.WaitingForReturn && !IsHoldingSomething)
        {
            open();
        }
    }

    /// <summary>
    /// Chance is GrabFailRate scaled by distance and by the closest item's Difficulty. With a
    /// half-width of 4 and m_distance_modifier 0.5, a distance of 8 gives 1 + (8-4)/4*0.5 = 1.5, 4
    /// gives 1 and 0 gives 0.5.
    /// </summary>
    private void calculate_forced_failure()
    {
        float distance = Vector2.Distance(MachineManager.CurrentLogic.RopeLimitBinXZ, MonoBehaviourSingleton<Rope>.Instance.XZ);
        float max_distance = Vector2.Distance(MachineManager.CurrentLogic.RopeLimitBinXZ, MachineManager.CurrentLogic.RopeLimitFarRightXZ) * 0.5f;
        float distance_modifier = 1 + ((distance - max_distance) / max_distance * m_distance_modifier);
        float forced_failure = Mathf.Max(GrabFailRate, 0) * distance_modifier;

        WorldObject closest_target = GripDetector.get_closest_object(ITEM_SELECTION_RADIUS_MULTIPLIER);
        if (closest_target != null)
        {
            forced_failure *= (closest_target.LootReference.Difficulty);
        }

        if (UnityEngine.Random.value < forced_failure)
        {
            // Samples a slip point over the whole route, the lift plus the horizontal run less the
            // drop distance. It slips on the lift if that point falls within the lift or the rope
            // is already within drop range of the bin centre, otherwise on the return.
            float distance_remaining_after_slip = MathHelperPC2.random_biased_lerp(MonoBehaviourSingleton<Rope>.Instance.MinRaiseDistance, MonoBehaviourSingleton<Rope>.Instance.DistanceLeftToRaise + distance - MonoBehaviourSingleton<Rope>.Instance.MinDropDistance, m_claw_drop_combined_distance_bias);

            if (distance_remaining_after_slip <= MonoBehaviourSingleton<Rope>.Instance.DistanceLeftToRaise
                || Vector2.Distance(MonoBehaviourSingleton<Rope>.Instance.XZ, MachineManager.CurrentLogic.AcquisitionBinCenterXZ) <= MonoBehaviourSingleton<Rope>.Instance.MinDropDistance)
            {
                m_slip_during_lift = true;
                // Each branch samples its own distance: the lift between MinRaiseDistance and the
                // full raise, the return between 0 and the run less MinDropDistance.
                m_distance_until_slipping = MathHelperPC2.random_biased_lerp(MonoBehaviourSingleton<Rope>.Instance.MinRaiseDistance, MonoBehaviourSingleton<Rope>.Instance.DistanceLeftToRaise, m_claw_drop_lift_distance_bias);
            }
            else
            {
                m_slip_during_return = true;
                m_distance_until_slipping = MathHelperPC2.random_biased_lerp(0, distance - MonoBehaviourSingleton<Rope>.Instance.MinDropDistance, m_claw_drop_return_distance_bias);
            }
        }

        // Recorded whether or not a failure is planned, since slip() measures return progress from
        // it.
        m_last_grab_distance = Vector2.Distance(MachineManager.CurrentLogic.AcquisitionBinCenterXZ, MonoBehaviourSingleton<Rope>.Instance.XZ);
    }

    /// <summary>
    /// Clears slip plans, recomputes close times, restores the detector radius, re-enables every
    /// collider and clears progress data. With clip length 2, m_max_close 0.9 and m_slip_open_min
    /// 0.5, the close time is 1.8 and the slip floor 0.9.
    /// </summary>
    private void reset_claw_for_drop()
    {
        m_distance_until_slipping = 0;
        m_slip_during_lift = false;
        m_slip_during_return = false;

        m_close_time = m_max_close * m_animation[m_close_clip.name].length;
        m_slip_open_min_time = m_slip_open_min * m_close_time;
        GripDetector.Radius = GripDetector.OriginalRadius;
        m_collider_slip_applied = false;
        //SEPARATE FROM ABOVE
        m_arm_colliders.ForEach(x => x.enabled = true);
        m_assist_colliders.ForEach(x => x.enabled = true);
        // Reapplied after colliders change so the body keeps the marker's centre of mass.
        refresh_center_of_mass();
        m_claw_waiting_data.reset();
    }

    private void refresh_center_of_mass()
    {
        m_rigidbody.centerOfMass = m_center_of_mass.localPosition;
    }

    public void on_world_setup()
    {
        reset_claw_for_drop();
        MonoBehaviourSingleton<Rope>.Instance.attach_to_claw(this.rigidbody, m_rope_attach);
    }

    /// <summary>
    /// Only a real change plays the sound and raises the event, so repeated calls with the same
    /// state are silent.
    /// </summary>
    private void set_state(ClawState new_state)
    {
        if (m_state != new_state)
        {
            m_state = new_state;
            refresh_sounds();

            if (on_claw_state_change_event != null)
            {
                on_claw_state_change_event(m_state);
            }
        }
    }

    private void refresh_sounds()
    {
        switch (m_state)
        {
            case ClawState.Opening:
            case ClawState.Closing:
                MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ClawOpenClose);
                break;
        }
    }

    /// <summary>
    /// Reopens the claw and returns it to the position recorded in Awake.
    /// </summary>
    private void on_machine_set_listener(MachineType current)
    {
        open();
        transform.position = m_default_position;
    }

    /// <summary>
    /// The Idle case catches a rope that stopped while the claw, still waiting to raise, holds
    /// nothing.
    /// </summary>
    private void on_rope_state_change_listener(RopeState rope_state)
    {
        switch (rope_state)
        {
            case RopeState.WaitingAtBottom:
                close();
                break;
            case RopeState.WaitingAtTop:
                on_rope_waiting_at_top();
                break;
            case RopeState.WaitingAtBin:
                open();
                break;
            case RopeState.Idle:
                if (m_state == ClawState.WaitingForRaise && !IsHoldingSomething)
                {
                    StartCoroutine(object_lost_coroutine());
                }
                break;
        }
    }

    private void Update()
    {
        switch (m_state)
        {
            case ClawState.Closing:
                update_closing();
                break;
            case ClawState.Opening:
                update_opening();
                break;
            case ClawState.WaitingForRaise:
            case ClawState.WaitingForReturn:
                update_waiting();
                break;
        }
    }

    private void on_world_pause_listener()
    {
        m_rigidbody.Sleep();
    }

    private void on_world_unpause_listener()
    {
        m_rigidbody.WakeUp();
    }

    /// <summary>
    /// Speed 0 and weight 1 hand the clip fully to code, which sets its time directly; the claw
    /// starts at the open limit.
    /// </summary>
    private void Awake()
    {
        m_rigidbody = this.rigidbody;
        m_default_position = this.transform.position;

        m_min_open_time = m_min_open * m_animation[m_close_clip.name].length;
        refresh_center_of_mass();
        m_animation[m_close_clip.name].enabled = true;
        m_animation[m_close_clip.name].weight = 1;
        m_animation[m_close_clip.name].speed = 0;
        m_animation[m_close_clip.name].time = m_min_open_time;
        // The static events are unsubscribed in OnDestroy, or they would keep calling this
        // destroyed component.
        GripDetector.on_object_exited_event += on_object_exited_listener;
        Rope.on_rope_state_change_event += on_rope_state_change_listener;
        MachineManager.on_machine_set_event += on_machine_set_listener;

        Main.on_world_pause_event += on_world_pause_listener;
        Main.on_world_unpause_event += on_world_unpause_listener;
    }

    /// <summary>
    /// Computes the close times before the first close, once Awake has set up the clip.
    /// </summary>
    private void Start()
    {
        reset_claw_for_drop();
    }

    private void OnDestroy()
    {
        GripDetector.on_object_exited_event -= on_object_exited_listener;
        Rope.on_rope_state_change_event -= on_rope_state_change_listener;
        MachineManager.on_machine_set_event -= on_machine_set_listener;
        Main.on_world_pause_event -= on_world_pause_listener;
        Main.on_world_unpause_event -= on_world_unpause_listener;
    }
}
