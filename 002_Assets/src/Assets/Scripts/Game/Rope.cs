/*
 * Drives the singleton claw-machine rope as a state machine. Each frame, Update redraws a line
 * through the joint chain and, unless the world is paused, runs the handler for the current
 * RopeState. The public calls move, lower, halt_lowering, exit and center_on_object, along with
 * claw-state and machine events, start the transitions. on_world_setup must run to hook up the
 * listeners and fetch the boosts, and attach_to_claw must run before Update does anything. Every
 * state change goes through set_state, which resets acceleration, wiggle timing and the settled
 * flag, refreshes sounds and raises an event.
 */
using UnityEngine;
using System;

public class Rope : MonoBehaviourSingleton<Rope>
{
    /// <summary>
    /// Horizontal distance below which move_to_position treats its target as reached.
    /// </summary>
    private const float DISTANCE_THRESHOLD = 0.05f;
    /// <summary>
    /// Largest X or Z gap allowed between neighbouring chain points for the chain to count as
    /// settled.
    /// </summary>
    private const float DEAD_ZONE_CENTERING = 0.02f;
    /// <summary>
    /// Limit on the squared speed of the last joint's rigidbody; exiting waits below it before
    /// switching to Entering.
    /// </summary>
    private const float VELOCITY_DEAD_ZONE = 0.05f;
    /// <summary>
    /// Seconds after which test_for_equalibrium stops waiting and reports the chain settled anyway.
    /// </summary>
    private const float EQUALIBRIUM_TIME_OUT = 2.0f;

    public static event Action<RopeState> on_rope_state_change_event;
    public static event Action on_rope_center_on_object_event;
    public static event Action<bool> on_rope_above_bin_event;

    [SerializeField] private LineRenderer m_line_renderer;
    [SerializeField] private CapsuleCollider m_targeter;
    [SerializeField, Range(.01f, 10)] private float m_equalibrium_speed = .01f;
    [SerializeField, Range(.01f, 5)] private float m_joystick_horizontal_speed = .01f;
    [SerializeField, Range(.01f, 5)] private float m_horizontal_speed = .01f;
    [SerializeField, Range(.01f, 5)] private float m_vertical_speed = .01f;
    [SerializeField, Range(.01f, 5)] private float m_exit_speed = .01f;
    [SerializeField, Range(.01f, 5)] private float m_exit_distance = .01f;
    [SerializeField, Range(.01f, 3)] private float m_raise_delay = .01f;
    [SerializeField, Range(.01f, 1)] private float m_resolve_distance = .01f;
    [SerializeField, Range(.01f, 1)] private float m_min_raise_percent = .01f;
    [SerializeField, Range(.01f, 1)] private float m_minimum_drop_distance = .01f;
    [SerializeField, Range(.01f, 1)] private float m_acceleration_factor = .01f;
    [SerializeField, Range(.01f, 1)] private float m_wiggle_amount = .01f;
    [SerializeField, Range(.01f, 1)] private float m_wiggle_duration = .01f;
    [SerializeField, Range(0, 10)] private int m_wiggle_count = 0;
    /// <summary>
    /// How far the distance from the rope top to the last joint may drift from its starting value
    /// while lowering before the descent halts by itself.
    /// </summary>
    [SerializeField, Range(0.01f, 1f)] private float m_rope_halt_tolerance;

    private readonly Vector3 FIRST_LINE_OFFSET = new Vector3(0, 10, 0);

    private Boost m_fast_rope_boost;
    private Boost m_magnet_claw_boost;
    private CharacterJoint[] m_joints;
    private Transform[] m_joint_transforms;
    private Rigidbody[] m_rigidbodies;
    private Transform m_transform;
    private RopeState m_state = RopeState.Idle;
    /// <summary>
    /// Written by set_state; resolve_state reads it to pick the follow-up state once the claw
    /// reports idle.
    /// </summary>
    private RopeState m_previous_state;
    /// <summary>
    /// Where lowering stopped; get_percentage_traveled measures progress from this point.
    /// </summary>
    private Vector3 m_halt_position = MathHelper.VECTOR3_ZERO;
    private Vector3 m_movement_range = MathHelper.VECTOR3_ZERO;
    private Vector2 m_position_xz = MathHelper.VECTOR2_ZERO;
    private Vector2 m_target_xz = MathHelper.VECTOR2_ZERO;
    private Vector2 m_wiggle_direction = MathHelper.VECTOR2_ZERO;
    private Vector2 m_last_wiggle_direction = MathHelper.VECTOR2_RIGHT;
    /// <summary>
    /// Resting height that raising climbs back to and that entering descends to; captured in Awake,
    /// exit and lower.
    /// </summary>
    private float m_original_y_value = 0;
    /// <summary>
    /// Height at which lowering stops. Negative infinity means no stop point until halt_lowering
    /// sets one.
    /// </summary>
    private float m_target_y_value = float.NegativeInfinity;
    /// <summary>
    /// Set to m_raise_delay by halt_lowering; raising waits until it counts down to zero.
    /// </summary>
    private float m_time_until_raise = 0;
    /// <summary>
    /// Grows from 0 toward 1 during horizontal movement and scales each step. Every state change
    /// resets it to 0.
    /// </summary>
    private float m_acceleration = 0;
    /// <summary>
    /// Depth of the last dive, recorded at the halt and cleared when raising completes; scales
    /// MinRaiseDistance.
    /// </summary>
    private float m_distance_bottom_top = 0;
    private float m_remaining_resolve_distance = 0;
    private float m_wiggle_t = 0;
    /// <summary>
    /// Distance from the top to the last joint when lowering began; each lowering frame compares
    /// the current distance against it.
    /// </summary>
    private float m_starting_rope_distance;
    private float m_equalibrium_timer = 0;
    /// <summary>
    /// Wiggles left; wiggle decrements it each time a wiggle period elapses.
    /// </summary>
    private int m_remaning_wiggles = 0;
    private bool m_is_above_bin = false;
    private bool m_equalibrim_reached = false;

    public RopeState State { get { return m_state; } }
    public Vector2 XZ
    {
        // Fills a cached vector and returns it by value, with world Z placed in the Y component.
        get
        {
            m_position_xz.x = m_transform.position.x;
            m_position_xz.y = m_transform.position.z;

            return m_position_xz;
        }
    }
    /// <summary>
    /// For example, m_min_raise_percent 0.2 and a dive depth of 3 give a minimum raise of 0.6.
    /// </summary>
    public float MinRaiseDistance { get { return m_min_raise_percent * m_distance_bottom_top; } }
    public float MinDropDistance { get { return m_minimum_drop_distance; } }
    /// <summary>
    /// Clamped at 0, so a rope at or above its resting height reports nothing left to raise.
    /// </summary>
    public float DistanceLeftToRaise { get { return Mathf.Max(m_original_y_value - m_transform.position.y, 0); } }
    public float DistanceBottomTop { get { return m_distance_bottom_top; } }

	public bool IsAboveBin
    {
        get
        {
            return m_is_above_bin;
        }
        // The event fires only when the value actually changes, so per-step assignments from
        // move_horizontally do not repeat it.
        set
        {
            if (value != m_is_above_bin)
            {
                m_is_above_bin = value;

                if (on_rope_above_bin_event != null)
                    on_rope_above_bin_event(m_is_above_bin);
            }
        }
    }

    private float JoystickHorizontalSpeed
    {
        get { return m_joystick_horizontal_speed * m_fast_rope_boost.Value; }
    }

    /// <summary>
    /// The magnet boost applies only while returning to the bin.
    /// </summary>
    private float HorizontalSpeed
    {
        get 
        {
            float speed = m_horizontal_speed * m_fast_rope_boost.Value;

            if (State == RopeState.ReturningToBin)
                speed *= m_magnet_claw_boost.Value;

            return speed;
        }
    }

    /// <summary>
    /// Entering and exiting use fixed speeds that ignore boosts. The fast-rope boost scales all
    /// other vertical motion, and the magnet boost further scales raising. For example, speed 2,
    /// fast boost 1.5 and magnet 2 give 6 while raising.
    /// </summary>
    private float VerticalSpeed
    {
        get
        {
            if (State == RopeState.Exiting)
                return m_exit_speed;

            if (State == RopeState.Entering)
                return m_vertical_speed;

            float speed = m_vertical_speed * m_fast_rope_boost.Value;
            
            if (State == RopeState.Raising)
                speed *= m_magnet_claw_boost.Value;


            return speed;
        }
    }

    public WorldObject calculate_closest(System.Collections.Generic.List<WorldObject> list)
    {
        // No distance cap, so any candidate in the list can be picked.
        return GameHelperPC2.calculate_closest_collision(m_targeter, list, float.MaxValue);
    }

    public void center_on_closet_object<T>() where T : LootBase
    {
        // Only objects whose loot reference is exactly of type T, not a subtype, are candidates.
        System.Collections.Generic.List<WorldObject> list = (System.Collections.Generic.List<WorldObject>)
            MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.FindAll(x => x.LootReference.GetType() == typeof(T));

        center_on_object(calculate_closest(list));
    }

    /// <summary>
    /// Only records the target and switches state; the travel happens over later frames in
    /// update_centering_on_object.
    /// </summary>
    public void center_on_object(WorldObject target)
    {
        if (target == null)
            return;

        // Centering can start only from idle or moving, so it cannot interrupt a dive, a raise or
        // a return.
        if (m_state != RopeState.Idle && m_state != RopeState.Moving)
            return;

        m_target_xz = new Vector2(target.Position.x, target.Position.z);
        set_state(RopeState.CenteringOnObject);
    }

    /// <summary>
    /// The speed properties read the boosts fetched here, so this must run before any horizontal or
    /// boosted vertical movement.
    /// </summary>
    public void on_world_setup()
    {
        ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
        Main.on_world_pause_event += on_world_pause_listener;
        Main.on_world_unpause_event += on_world_unpause_listener;
        MachineManager.on_machine_set_event += on_machine_set_listener;
        m_fast_rope_boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.FastRope);
        m_magnet_claw_boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.MagnetClaw);
    }

    public void attach_to_claw(Rigidbody claw_parent, Transform rope_attach_point)
    {
        // The joints come back sorted; the last one is tied to the claw body. The transform array
        // has one extra slot at the end for the claw attach point, so the drawn line reaches the
        // claw.
        m_joints = SortingHelper.get_sorted_component_list<CharacterJoint>(gameObject, false);
        m_joint_transforms = new Transform[m_joints.Length + 1];

        m_joints[m_joints.Length - 1].connectedBody = claw_parent;
        m_joint_transforms[m_joint_transforms.Length - 1] = rope_attach_point;

        for (int i = 0; i < m_joints.Length; i++)
            m_joint_transforms[i] = m_joints[i].transform;

        m_line_renderer.enabled = true;
        // One vertex per chain point, matching the indices Update writes.
        m_line_renderer.SetVertexCount(m_joint_transforms.Length);
    }

    /// <summary>
    /// Progress from the halt point back to the bin, measured as vertical plus horizontal distance.
    /// For example, halting at y 2 under a resting height of 5 with the bin 4 away gives a total of
    /// 7. Climbing back to 5 and moving 2 sideways gives (3 + 2) / 7, about 0.71.
    /// </summary>
    public float get_percentage_traveled()
    {
        Vector2 xz_position = new Vector2(m_halt_position.x, m_halt_position.z);
        float start_to_stop_y = m_original_y_value - m_halt_position.y;
        float start_to_stop_xz = Vector2.Distance(MachineManager.CurrentLogic.AcquisitionBinCenterXZ, xz_position);
        float total_distance = start_to_stop_y + start_to_stop_xz;

        // A halt exactly at the resting height and above the bin centre counts as complete, which
        // avoids dividing by zero.
        if (total_distance == 0)
            return 1;

        float current_to_stop_y = Mathf.Abs(m_halt_position.y - m_transform.position.y);
        float current_to_stop_xz = Mathf.Abs(Vector2.Distance(xz_position, XZ));
        float percentage = (current_to_stop_y + current_to_stop_xz) / total_distance;

        return Mathf.Clamp(percentage, 0, 1);
    }

    public void exit()
    {
        // Exit starts only from idle. The current height becomes the resting height that entering
        // later descends back to.
        if (m_state != RopeState.Idle)
            return;

        m_original_y_value = m_transform.position.y;

        toggle_targeter(false);
        set_state(RopeState.Exiting);
    }

    public bool lower()
    {
        // Refuses over the bin and returns false.
        if (IsAboveBin)
            return false;

        m_original_y_value = m_transform.position.y;
        // With no stop height, lowering continues until halt_lowering is called, either from
        // outside or by the length check in update_lowering.
        m_target_y_value = float.NegativeInfinity;
        m_starting_rope_distance = Vector3.Distance(m_transform.position, m_joints[m_joints.Length - 1].transform.position);

        toggle_targeter(false);
        set_state(RopeState.Lowering);

        return true;
    }

    /// <summary>
    /// Setting the stop height to the current height makes the next height check in update_lowering
    /// pass, moving the rope to WaitingAtBottom. It also records the dive depth and starts the
    /// raise delay.
    /// </summary>
    public void halt_lowering()
    {
        if (m_state != RopeState.Lowering)
            return;

        m_halt_position = m_transform.position;
        m_target_y_value = m_transform.position.y;
        m_distance_bottom_top = DistanceLeftToRaise;
        m_time_until_raise = m_raise_delay;
    }

    public void move(Vector2 move_direction)
    {
        if (m_state != RopeState.Idle && m_state != RopeState.Moving)
            return;

        // A squared length at or below 0.5 (a length of about 0.71 or less) counts as no input and
        // returns a moving rope to idle.
        if (move_direction.sqrMagnitude > .5f)
        {
            if (State == RopeState.Idle)
                set_state(RopeState.Moving);

            move_horizontally(move_direction, true);
        }
        else if (m_state == RopeState.Moving)
            set_state(RopeState.Idle);

        // The targeter is shown only when the rope is not over the bin.
        toggle_targeter(!IsAboveBin);
    }

    private void move_horizontally(Vector2 move_direction, bool is_joystick_movement = false)
    {
        // For example, factor 0.5 at 60 fps adds about 0.0083 per frame, so full speed takes about
        // 2 seconds; the last step can carry it slightly past 1.
        if (m_acceleration < 1)
            m_acceleration += m_acceleration_factor * Time.deltaTime;

        float distance = (is_joystick_movement ? JoystickHorizontalSpeed : HorizontalSpeed) * Time.deltaTime * m_acceleration;
        Vector3 position = Vector3.zero;

        position.y = m_transform.position.y;
        // X and Z are clamped separately to the current machine's rope box. The height is then
        // recomputed from depth.
        position.x = Mathf.Clamp(m_transform.position.x + move_direction.x * distance, MachineManager.CurrentLogic.RopeLimitNearLowerLeftPosition.x, MachineManager.CurrentLogic.RopeLimitFarUpperRightPosition.x);
        position.z = Mathf.Clamp(m_transform.position.z + move_direction.y * distance, MachineManager.CurrentLogic.RopeLimitNearLowerLeftPosition.z, MachineManager.CurrentLogic.RopeLimitFarUpperRightPosition.z);

        m_transform.position = position;
        IsAboveBin = MachineManager.CurrentLogic.is_above_bin(position);
        adjust_rope_height();
    }

    private void update_entering()
    {
        // Each handler that uses this waits for the chain to settle before moving vertically.
        if (!test_for_equalibrium())
            return;

        m_transform.Translate(0, -(VerticalSpeed * Time.deltaTime), 0);

        if (m_transform.position.y <= m_original_y_value)
            set_state(RopeState.Idle);
    }

    private void update_exiting()
    {
        if (!test_for_equalibrium())
            return;

        // Climbs until reaching the exit height, then waits for the last joint to nearly stop
        // before switching to Entering.
        if (m_transform.position.y < m_exit_distance)
        {
            m_transform.Translate(0, VerticalSpeed * Time.deltaTime, 0);
        }
        else
        {
            if (m_joints[m_joints.Length - 1].rigidbody.velocity.sqrMagnitude > VELOCITY_DEAD_ZONE)
                return;

            set_state(RopeState.Entering);
        }
    }

    private void update_lowering()
    {
        m_transform.Translate(0, -(VerticalSpeed * Time.deltaTime), 0);
        float current_rope_distance = Vector3.Distance(m_transform.position, m_joints[m_joints.Length - 1].transform.position);

        // If the top-to-last-joint distance drifts beyond the tolerance, the rope halts where it
        // is.
        if (Mathf.Abs(m_starting_rope_distance - current_rope_distance) > m_rope_halt_tolerance)
        {
            halt_lowering();
        }

        // Under the initial negative-infinity stop height, this is reached only after a halt.
        if (m_transform.position.y <= m_target_y_value)
            set_state(RopeState.WaitingAtBottom);
    }

    private void update_raising()
    {
        // The raise delay set by halt_lowering must run out first.
        if (m_time_until_raise > 0)
        {
            m_time_until_raise -= Time.deltaTime;
            return;
        }

        if (m_transform.position.y < m_original_y_value)
        {
            m_transform.Translate(0, VerticalSpeed * Time.deltaTime, 0);
        }
        else
        {
            // Snaps exactly onto the resting height to remove the last step's overshoot.
            m_transform.position = new Vector3(m_transform.position.x, m_original_y_value, m_transform.position.z);
            m_distance_bottom_top = 0;

            // A claw holding something wiggles before WaitingAtTop; an empty claw goes idle with
            // the targeter shown again.
            if (ClawManager.Current.IsHoldingSomething)
            {
                m_remaning_wiggles = m_wiggle_count;
                set_state(RopeState.Wiggling);
            }
            else
            {
                toggle_targeter(true);
                set_state(RopeState.Idle);
            }
        }
    }

    private void update_wiggling()
    {
        // A wiggle count of 0 passes straight to WaitingAtTop on the first frame, because no
        // period has elapsed and the count is already zero.
        wiggle(m_wiggle_duration, m_wiggle_amount);

        if (m_remaning_wiggles == 0)
        {
            set_state(RopeState.WaitingAtTop);
        }
    }

    /// <summary>
    /// When a period ends, picks a random direction inside the unit circle and flips it if it
    /// points within 90 degrees of the previous one, so consecutive wiggles alternate sides. The
    /// stored direction is kept unscaled, and the applied one is multiplied by amount. The
    /// direction then acts as a velocity each frame.
    /// </summary>
    private void wiggle(float duration, float amount)
    {
        if (m_wiggle_t > duration)
        {
            m_remaning_wiggles--;
            m_wiggle_t = 0;
            m_wiggle_direction = UnityEngine.Random.insideUnitCircle;

            if (Vector2.Dot(m_wiggle_direction, m_last_wiggle_direction) > 0)
            {
                m_wiggle_direction = -m_wiggle_direction;
            }

            m_last_wiggle_direction = m_wiggle_direction;
            m_wiggle_direction = m_wiggle_direction * amount;
        }

        m_transform.Translate(m_wiggle_direction.x * Time.fixedDeltaTime, 
                              0, m_wiggle_direction.y * Time.fixedDeltaTime);

        m_wiggle_t += Time.fixedDeltaTime;
    }

    private void update_returning_to_bin()
    {
        // Waits until the rope has reached the bin centre and the chain has settled.
        if (!move_to_position(MachineManager.CurrentLogic.AcquisitionBinCenterXZ))
            return;

        set_state(RopeState.WaitingAtBin);
    }

    private void update_centering_on_object()
    {
        // The event fires only after the switch to idle, so listeners see the rope already idle.
        if (!move_to_position(m_target_xz))
            return;

        set_state(RopeState.Idle);

        if (on_rope_center_on_object_event != null)
            on_rope_center_on_object_event();
    }

    /// <summary>
    /// Returns true only when the rope is within DISTANCE_THRESHOLD of the target, or could not
    /// move at all (for example when held at the box edge), and the chain has also settled. While
    /// the rope is still moving, it returns false.
    /// </summary>
    private bool move_to_position(Vector2 position)
    {
        if (Vector2.Distance(position, XZ) > DISTANCE_THRESHOLD)
        {
            Vector2 previous_position = XZ;
            Vector2 vector_to_target = position - XZ;

            move_horizontally(vector_to_target.normalized);

            if (!MathHelper.approximately(previous_position, XZ))
                return false;
        }

        return test_for_equalibrium();
    }

    /// <summary>
    /// Runs when the claw goes idle or loses its object. A rope that was raising resumes raising,
    /// one that was returning takes a short extra step toward the bin, and any other state goes
    /// idle.
    /// </summary>
    private void resolve_state()
    {
        if (m_previous_state == RopeState.Raising)
        {
            set_state(RopeState.Raising);
        }
        else if (m_previous_state == RopeState.ReturningToBin)
        {
            set_state(RopeState.ResolvingMovement);
            m_remaining_resolve_distance = m_resolve_distance;
        }
        else
        {
            toggle_targeter(!IsAboveBin);
            set_state(RopeState.Idle);
        }
    }

    /// <summary>
    /// Keeps stepping toward the bin centre until m_resolve_distance of horizontal travel is used
    /// up. For example, 0.3 at 0.1 per frame takes three frames.
    /// </summary>
    private void update_resolving_movement()
    {
        Vector2 previous_position = XZ;
        Vector2 vector_to_target = MachineManager.CurrentLogic.AcquisitionBinCenterXZ - XZ;

        move_horizontally(vector_to_target.normalized);
        m_remaining_resolve_distance -= Vector2.Distance(previous_position, XZ);

        if (m_remaining_resolve_distance <= .01f)
            set_state(RopeState.Idle);
    }

    /// <summary>
    /// Pulls each middle chain point's X and Z a step toward the point above, leaving the first and
    /// the claw attach point fixed. It reports settled when every neighbouring pair is within
    /// DEAD_ZONE_CENTERING on both axes, or after EQUALIBRIUM_TIME_OUT seconds. The result stays
    /// true until set_state clears it.
    /// </summary>
    private bool test_for_equalibrium()
    {
        if (m_equalibrim_reached)
            return true;

        m_equalibrium_timer += Time.deltaTime;

        if (m_equalibrium_timer >= EQUALIBRIUM_TIME_OUT)
        {
            m_equalibrim_reached = true;
            m_equalibrium_timer = 0;

            return true;
        }

        for (int i = 1; i < m_joint_transforms.Length - 1; i++)
        {
            float x = Mathf.Lerp(m_joint_transforms[i].position.x, m_joint_transforms[i - 1].position.x, Time.deltaTime * m_equalibrium_speed);
            float z = Mathf.Lerp(m_joint_transforms[i].position.z, m_joint_transforms[i - 1].position.z, Time.deltaTime * m_equalibrium_speed);

            m_joint_transforms[i].position = new Vector3(x, m_joint_transforms[i].position.y, z);
        }

        for (int i = 1; i < m_joint_transforms.Length; i++)
        {
            if (Mathf.Abs(m_joint_transforms[i].position.x - m_joint_transforms[i - 1].position.x) > DEAD_ZONE_CENTERING)
                return false;

            if (Mathf.Abs(m_joint_transforms[i].position.z - m_joint_transforms[i - 1].position.z) > DEAD_ZONE_CENTERING)
                return false;
        }

        m_equalibrim_reached = true;
        m_equalibrium_timer = 0;

        return true;
    }

    /// <summary>
    /// Maps depth to height linearly: the near Z limit sits at the top Y limit, and each unit of
    /// depth drops the rope by range.y / range.z. For example, near z 0, range z 4, range y 1 and
    /// top y 3 give a height of 2.5 at z 2. The range comes from on_machine_set_listener.
    /// </summary>
    private void adjust_rope_height()
    {
        float height_percentage = (m_transform.position.z - MachineManager.CurrentLogic.RopeLimitNearLowerLeftPosition.z) / m_movement_range.z;
        float adjustable_height = MachineManager.CurrentLogic.RopeLimitFarUpperRightPosition.y - (height_percentage * m_movement_range.y);

        m_transform.position = new Vector3(m_transform.position.x, adjustable_height, m_transform.position.z);
    }

    private void toggle_targeter(bool active)
    {
        m_targeter.gameObject.SetActive(active);

        // Hiding the targeter also clears the target mark from every spawned object.
        if (!active)
        {
			MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.ForEach(x => x.untarget());
        }
    }

    private void set_state(RopeState new_state)
    {
        // Asking for the current state again resets nothing and raises no event.
        if (m_state == new_state)
            return;

        m_equalibrim_reached = false;
        m_previous_state = m_state;
        // While a claw swap is pending, a request for Idle becomes Exiting, unless the rope is
        // coming from Entering, where it becomes Idle as asked.
        m_state = MonoBehaviourSingleton<ClawManager>.Instance.PendingSwap && new_state == RopeState.Idle && m_previous_state != RopeState.Entering ? RopeState.Exiting : new_state;
        refresh_sounds();
        // Every state starts a new wiggle period and restarts horizontal acceleration from zero.
        m_wiggle_t = 0;
        m_acceleration = 0;

        if (on_rope_state_change_event != null)
            on_rope_state_change_event(m_state);
    }

    private void refresh_sounds()
    {
        // Skipped while paused; the unpause listener calls this again to restore the loops.
        if (Main.IsWorldPaused)
            return;

        switch (m_state)
        {
            case RopeState.Idle:
            case RopeState.WaitingAtBottom:
            case RopeState.WaitingAtTop:
            case RopeState.WaitingAtBin:
            case RopeState.Wiggling:
                MonoBehaviourSingleton<SoundManager>.Instance.stop_sound(SoundType.RopeMovingHorizontal);
                MonoBehaviourSingleton<SoundManager>.Instance.stop_sound(SoundType.RopeMovingVertical);
                break;

            case RopeState.Exiting:
                MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.RopeExiting, 0);
                break;

            case RopeState.Raising:
            case RopeState.Lowering:
                MonoBehaviourSingleton<SoundManager>.Instance.play_looping_sound(SoundType.RopeMovingVertical, true, 0);
                break;

            case RopeState.Moving:
            case RopeState.ReturningToBin:
            case RopeState.CenteringOnObject:
                MonoBehaviourSingleton<SoundManager>.Instance.play_looping_sound(SoundType.RopeMovingHorizontal, true, 0);
                break;
        }

        // Leaving Raising for any state also plays the raise-stop sound.
        if (m_previous_state == RopeState.Raising)
            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.RopeRaisingDeactivate, 0);
    }

    private void on_world_pause_listener()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.stop_sound(SoundType.RopeMovingHorizontal);
        MonoBehaviourSingleton<SoundManager>.Instance.stop_sound(SoundType.RopeMovingVertical);

        // Only non-kinematic bodies are put to sleep, and the unpause listener wakes the same set.
        for (int i = 0; i < m_rigidbodies.Length; i++)
        {
            if (!m_rigidbodies[i].rigidbody.isKinematic)
                m_rigidbodies[i].Sleep();
        }
    }

    private void on_world_unpause_listener()
    {
        refresh_sounds();

        for (int i = 0; i < m_rigidbodies.Length; i++)
        {
            if (!m_rigidbodies[i].rigidbody.isKinematic)
                m_rigidbodies[i].WakeUp();
        }
    }

    private void on_machine_set_listener(MachineType current)
    {
        // The movement box for the new machine must be set before adjust_rope_height divides by
        // its depth.
        m_movement_range = MachineManager.CurrentLogic.RopeLimitFarUpperRightPosition - MachineManager.CurrentLogic.RopeLimitNearLowerLeftPosition;

        m_transform.position = Vector3.zero;
        adjust_rope_height();

        IsAboveBin = false;
        // With a claw swap pending, this ends up as Exiting instead, as decided in set_state.
        set_state(RopeState.Idle);
    }

    private void on_claw_state_change_listener(ClawState claw_state)
    {
        switch (claw_state)
        {
            // The claw's waiting states drive the rope directly. Idle and a lost object go through
            // resolve_state, which ignores a rope that is already idle.
            case ClawState.WaitingForRaise:
                set_state(RopeState.Raising);
                break;

            case ClawState.WaitingForReturn:
                set_state(RopeState.ReturningToBin);
                break;

            case ClawState.Idle:
            case ClawState.ObjectLostOnReturn:
                if (m_state != RopeState.Idle)
                    resolve_state();
                break;
        }
    }

    private void Update()
    {
        // Nothing runs until attach_to_claw has built the chain.
        if (m_joint_transforms == null)
            return;

        // start at 1 because we skip the very first link
        m_line_renderer.SetPosition(0, m_joint_transforms[0].position + FIRST_LINE_OFFSET);

        for (int i = 1; i < m_joint_transforms.Length; i++)
            m_line_renderer.SetPosition(i, m_joint_transforms[i].position);

        // Drawing continues while paused, but the state handlers stop.
        if (Main.IsWorldPaused)
            return;

        // Idle, Moving and the waiting states have no per-frame handler and change only through
        // calls and events.
        switch (m_state)
        {
            case RopeState.Entering:
                update_entering();
                break;
            case RopeState.Exiting:
                update_exiting();
                break;
            case RopeState.Wiggling:
                update_wiggling();
                break;
            case RopeState.Lowering:
                update_lowering();
                break;
            case RopeState.Raising:
                update_raising();
                break;
            case RopeState.ReturningToBin:
                update_returning_to_bin();
                break;
            case RopeState.ResolvingMovement:
                update_resolving_movement();
                break;
            case RopeState.CenteringOnObject:
                update_centering_on_object();
                break;
        }
    }

    /// <summary>
    /// Registers itself as the singleton and takes its starting height as the first resting height.
    /// </summary>
    private void Awake()
    {
        MonoBehaviourSingleton<Rope>.Instance = this;
        m_transform = transform;
        m_original_y_value = m_transform.position.y;
        m_rigidbodies = GetComponentsInChildren<Rigidbody>();
    }
}
