/*
 * Turns first-finger touch drags from InputHandler into a joystick tilt and a rope move direction.
 * A drag past a small dead zone is normalized and negated into the direction sent to the Rope
 * singleton, and the knob's target rotation is set to match. Update then eases the knob toward
 * that target each frame. A static list of disable requests, shared by every Joystick, gates all
 * input, and the first request recenters each joystick through a static event.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Controls the rope via Unity InputEvents (not Unity's internal
/// "Input" static class).
/// </summary>
public class Joystick : MonoBehaviour
{
    public enum InputType
    {
        Invalid,
        Begin,
        IgnoringInput,
        Move,
        End
    }

    /// <summary>
    /// Compared against the squared length of the total touch delta, so no square root is needed:
    /// 10 becomes 100.
    /// </summary>
    private const float MIN_INPUT_DELTA = 10.0f;
    private const float MIN_INPUT_DELTA_SQUARED = MIN_INPUT_DELTA * MIN_INPUT_DELTA;

    [SerializeField]
    private Transform m_joystick_transform = null;
    [SerializeField]
    private Collider m_knob_bounds = null;
    [SerializeField]
    private float m_max_angle_of_rotation = 0.0f;
    [SerializeField]
    private float m_slerp_time_step = 0.0f;

    private float m_slerp_time = 0.0f;
    private Quaternion m_original_rotation = Quaternion.identity;
    private Quaternion m_start_rotation = Quaternion.identity;
    private Quaternion m_final_rotation = Quaternion.identity;
    private Vector2 m_move_direction = MathHelper.VECTOR2_ZERO;

    /// <summary>
    /// Holds one entry per requester; input stays disabled while any live, active requester remains
    /// in the list.
    /// </summary>
    private static List<MonoBehaviour> s_disable_input_requests = new List<MonoBehaviour>();
    
    ///<summary> Called when joystick becomes disabled </summary>
    private static event Action on_joystick_disabled_event = null;

    public static bool InputDisabled { get { validate_disable_input_requests(); return s_disable_input_requests.Count > 0; } }
    public Vector3 PositionKnob { get { return m_knob_bounds.transform.position; } }

    public static void validate_disable_input_requests()
    {
        if (s_disable_input_requests.Count == 0)
        {
            return;
        }

        // Destroyed requesters compare equal to null under Unity's overloaded equality, so they
        // are removed before the next line reads their gameObject.
        s_disable_input_requests.RemoveAll(x => x == null);
        s_disable_input_requests.RemoveAll(x => !x.gameObject.activeInHierarchy);
    }

    /// <summary> Disable the ability to input on the joystick. </summary>
    public static void disable_input(MonoBehaviour requester)
    {
        // Duplicates are ignored, so one requester counts once however often it asks.
        if (requester == null || s_disable_input_requests.Contains(requester))
        {
            return;
        }

        s_disable_input_requests.Add(requester);

        // First request? Notify everyone
        if (s_disable_input_requests.Count == 1 && on_joystick_disabled_event != null)
        {
            // Subscribers are the center_joystick methods added in Awake, so each joystick drops
            // back to rest with a zero rope direction.
            on_joystick_disabled_event();
        }
    }

    /// <summary> Enable the ability to input on the joystick. </summary>
    public static void enable_input(MonoBehaviour requester)
    {
        if (requester == null || !s_disable_input_requests.Contains(requester))
        {
            return;
        }

        // Nothing is raised here; the knob stays centered until the next Move input.
        s_disable_input_requests.Remove(requester);
    }

    /// <summary>
    /// Centers the joystick.
    /// </summary>
    public void center_joystick()
    {
        // Starts a fresh blend from wherever the knob is now back to the rotation captured in
        // Awake.
        m_move_direction = MathHelper.VECTOR3_ZERO;
        m_start_rotation = m_joystick_transform.localRotation;
        m_final_rotation = m_original_rotation;
        m_slerp_time = 0.0f;

        move_rope();
    }

    #region Input
    /// <summary>
    /// Listener for InputHandler input.
    /// </summary>
    private void on_input_listener(InputEventData data)
    {
        // While blocked, no phase is handled, including Ended, so the rope keeps its last
        // direction unless something else centers it.
        if (InputDisabled || Main.IsWorldPaused || !Main.IsWorldSetup)
        {
            return;
        }

        // First finger only
        if (data.TouchID != 0)
        {
            return;
        }

        switch (data.Phase)
        {
            case TouchPhase.Moved:      // Finger held on screen
            case TouchPhase.Stationary:
                Vector2 delta = data.TotalTouchDelta;
                // Example: a total delta of (3, 4) has squared length 25, not over 100, so the
                // joystick recenters; (30, 40) has 2500 and normalizes to (0.6, 0.8).
                if (Mathf.Abs(delta.sqrMagnitude) > MIN_INPUT_DELTA_SQUARED) // Preventing small inputs from entering manually.
                {
                    delta.Normalize();
                    handle_input(InputType.Move, delta);
                }
                else
                {
                    handle_input(InputType.IgnoringInput, MathHelper.VECTOR3_ZERO);
                }
                break;

            case TouchPhase.Ended:      // Finger lifts up
                handle_input(InputType.End, MathHelper.VECTOR3_ZERO);
                break;

            default:
                // Other types of input do nothing
                break;
        }
    }

    /// <summary>
    /// Delegates function calls for specific input types.
    /// </summary>
    /// <param name="joystick_input_type">The calling input type</param>
    private void handle_input(InputType joystick_input_type, Vector2 delta)
    {
        switch (joystick_input_type)
        {
            case InputType.Begin:
                // Nothing
                break;

            case InputType.Move:
                reorient_joystick(delta);
                move_rope();
                break;

            case InputType.End:
                center_joystick();
                move_rope();
                break;

            case InputType.IgnoringInput:
                center_joystick();
                break;
        }
    }

    private void move_rope()
    {
        MonoBehaviourSingleton<Rope>.Instance.move(m_move_direction);
    }
    #endregion

    #region Orientation functions
    /// <summary>
    /// Changes the joystick's rotation based on delta passed in.
    /// </summary>
    private void reorient_joystick(Vector2 delta)
    {
        // For (0.6, 0.8) the rope receives (-0.6, -0.8), and the knob targets pitch -0.8 and roll
        // 0.6 times the maximum angle, applied before the original rotation.
        this.m_move_direction.x = -delta.x;
        this.m_move_direction.y = -delta.y;

        m_start_rotation = m_joystick_transform.localRotation;
        m_final_rotation = Quaternion.Euler(-delta.y * m_max_angle_of_rotation, 0, delta.x * m_max_angle_of_rotation) * m_original_rotation;
        m_slerp_time = 0;
    }
    #endregion

    private void Update()
    {
        // The blend factor rises by the step per second of frame time and stops being increased
        // once it reaches 1.
        if (m_slerp_time < 1.0f)
        {
            m_slerp_time += m_slerp_time_step * Time.deltaTime;
        }

        m_joystick_transform.localRotation = Quaternion.Slerp(m_start_rotation, m_final_rotation, m_slerp_time);
    }

    private void Awake()
    {
        // Captured before any input changes the rotation, as every recenter returns to this value.
        m_original_rotation = m_joystick_transform.localRotation;

        on_joystick_disabled_event += center_joystick;
        InputHandler.on_input_event += on_input_listener;
    }

    private void OnDestroy()
    {
        on_joystick_disabled_event -= center_joystick;
        InputHandler.on_input_event -= on_input_listener;
    }
}
