using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectTornado : MonoBehaviour
{
	#region Save Keys

	private const string TIME_REMAINING_SAVE_KEY = "TimeRemaining";
	private const string POSITION_SAVE_KEY = "Position";

	#endregion

	#region Member Variables
	
	/// <summary>
	/// Applied every fixed step to every pulled object as an acceleration, ignoring mass.
	/// </summary>
	[SerializeField]
	private Vector3 m_tornado_torque = MathHelper.VECTOR3_ZERO;

	[SerializeField]
	private AnimationCurve m_force_curve;

	[SerializeField]
	private float m_centripetal_force_multiplier = 1f;

	[SerializeField]
	private float m_upward_force_multiplier = 1f;

	[SerializeField]
	private float m_tangential_force_multiplier = 1f;

	[SerializeField]
	private float m_movement_speed = 1f;

	// Our tornado particle system effect
	private ParticleSystem m_tornado_fx;

	private Transform m_transform;

	private CapsuleCollider m_capsule_collider;

	// List of objects being pulled into the tornado
	private List<GameObject> m_pulled_objects = new List<GameObject>();

	// Time until automatic death
	private float m_time_remaining;

	// Whether or not we should stop all logic
	private bool m_stopped = false;

	// Movement data for this tornado
	private List<Transform> m_waypoints;
	private Vector3 m_end_position = MathHelper.VECTOR3_ZERO;
	private Vector3 m_start_position = MathHelper.VECTOR3_ZERO;
	private float m_move_duration;
	private Transform m_target_waypoint;
	private float m_move_time_normalized;
	private float m_move_time;

    #endregion

    #region Static Events

    /// <summary>
    /// Raised after Destroy is requested. Unity destroys at the end of the frame, so the tornado is
    /// still usable by listeners.
    /// </summary>
    public static Action<EffectTornado> on_tornado_effect_stopped_event = null;

	#endregion

	#region Methods

	/*
	 * Called when the tornado power up is activated to start the effects
	 */
	public void start_tornado_effect(GameObject tornando_prefab, List<Transform> waypoints, float duration)
	{
		m_time_remaining 	= duration;
		m_waypoints 		= waypoints;

		// Instantiate our tornado effect and attach it to this prefab
		m_tornado_fx = (Instantiate(tornando_prefab) as GameObject).GetComponent<ParticleSystem>();
		m_tornado_fx.transform.parent = transform;
		// Parented at zero offset so the particles follow the tornado as it moves.
		m_tornado_fx.transform.localPosition = MathHelper.VECTOR3_ZERO;

		// Reset our logic values, this will pick a new waypoint to travel to and reset our timers
		reset_waypoint_values(GameHelper.get_random_entry(m_waypoints));
	}

	/*
	 * Called when our power up has ran out to fire off the remaining effects and destroyed the object
	 */
	public void stop_tornado_effect()
	{
		if (m_tornado_fx != null)
		{
			m_tornado_fx.Stop();
		}

		// Disable collision with the tornado
		collider.enabled = false;

		Destroy(gameObject);

		// Destroy is deferred, so this flag stops FixedUpdate from running further steps on this
		// object.
		m_stopped = true;

		if (on_tornado_effect_stopped_event != null)
		{
			on_tornado_effect_stopped_event(this);
		}
	}

	/*
	 * Reset our internal movement timers, etc for a new target waypoint
	 */
	private void reset_waypoint_values(Transform target_waypoint)
	{
		m_target_waypoint 			= target_waypoint;
		m_end_position 				= m_target_waypoint.localPosition;
		m_start_position			= m_transform.position;
		// Duration is distance over speed, e.g. 10 units at speed 2 takes 5 seconds;
		// m_movement_speed must be nonzero.
		m_move_duration 			= Vector3.Distance(m_start_position, m_end_position) / m_movement_speed;
		m_move_time_normalized 		= 0f;
		m_move_time 				= 0f;
	}

	/*
	 * Based on our waypoints, move towards the next position
	 */
	private void move()
	{
		// With zero duration the timer is not advanced and the check below moves straight on to
		// the next waypoint.
		if (m_move_duration != 0)
		{
			m_move_time += Time.fixedDeltaTime;
			m_move_time_normalized = m_move_time / m_move_duration;
		}

		// Vector3.Lerp clamps t to 0..1, so overshooting the duration stays on the end position.
		m_transform.position = Vector3.Lerp(m_start_position, m_end_position, m_move_time_normalized);

		// Check if we're near one of the waypoints and reset our movement movement timers to head towards a new waypoint
		if (m_move_time_normalized >= 1f || m_move_duration <= 0f)
		{
			// Randomly pick our next waypoint, we should ensure we aren't picking our current waypoint again
			Transform next_waypoint = GameHelper.get_random_entry(m_waypoints);
			// With a single waypoint the same one is reused; otherwise it rerolls until a
			// different waypoint is picked.
			while (m_waypoints.Count > 1 && m_target_waypoint == next_waypoint)
			{
				next_waypoint = GameHelper.get_random_entry(m_waypoints);
			}
			
			reset_waypoint_values(next_waypoint);
		}
	}

	/*
	 * Save our tornado logic
	 */
	public void save(string save_key_prefix)
	{
		SaveSystem.set_float(save_key_prefix + TIME_REMAINING_SAVE_KEY, m_time_remaining);
		SaveSystem.set_position(save_key_prefix + POSITION_SAVE_KEY, m_transform);
	}

	/*
	 * Load our tornado logic
	 */
	public void load(string save_key_prefix)
	{
		m_time_remaining 		= SaveSystem.get_float(save_key_prefix + TIME_REMAINING_SAVE_KEY);
		// Uses m_transform, so it must run after Awake. It must also use the same prefix that save
		// used.
		m_transform.position 	= SaveSystem.get_position(save_key_prefix + POSITION_SAVE_KEY);
	}

	#endregion

	#region Monobehaviors

	/*
	 * Add objects to our list of effected objects
	 */
	private void OnTriggerEnter(Collider other_collider)
	{
		// The Contains check keeps an object with several colliders from being added more than
		// once.
		if (other_collider.gameObject.layer != LayerDefinitions.WorldObject || m_pulled_objects.Contains(other_collider.gameObject))
		{
			return;
		}

		// Tornados 10 OP, so dont let it affect carried objects
		WorldObject world_object = other_collider.GetComponent<WorldObject>();

		if (world_object == null)
			return;

		List<WorldObject> busy_world_objects = GameHelperPC2.get_busy_world_objects();

		// Objects currently carried are left alone.
		if (busy_world_objects.Contains(world_object))
			return;

		// Add our object to our list of things to throw
		m_pulled_objects.Add(other_collider.gameObject);

		// Set on entry and not reset by OnTriggerExit.
		world_object.AcquisitionType = AcquisitionType.PowerTornado;
	}

	/*
	 * Remove objects from our list of effected objects
	 */
	private void OnTriggerExit(Collider other_collider)
	{
		if (other_collider.gameObject.layer != LayerDefinitions.WorldObject)
		{
			return;
		}

		m_pulled_objects.Remove(other_collider.gameObject);
	}

	/*
	 * Move the tornado and pull objects into it
	 */
	private void FixedUpdate()
	{
		if (Main.IsWorldPaused || m_stopped)
		{
			return;
		}

		if (!m_stopped)
		{
			// Reduce our time remaining
			m_time_remaining -= Time.deltaTime;

			if (m_time_remaining <= 0f)
			{
				stop_tornado_effect();

				return;
			}
		}

		// Move to the next waypoint
		move();

		// Force manual wake of all active world objects since we can wake up while the power up is active
		foreach (WorldObject world_object in MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects)
		{
			if (world_object.rigidbody.IsSleeping())
			{
				world_object.rigidbody.WakeUp();
			}
		}

		// Drops entries whose objects were destroyed; Unity compares destroyed objects equal to
		// null.
		m_pulled_objects.RemoveAll(pulled_object => pulled_object == null);

		if (m_pulled_objects.Count == 0)
		{
			return;
		}

		foreach (GameObject object_to_apply_force in m_pulled_objects)
		{
			// Determine from the center ring to the edge of the collider
			float distance = Mathf.Clamp01((object_to_apply_force.transform.position - m_transform.position).magnitude / m_capsule_collider.radius);

			float final_force_multiplier = m_force_curve.Evaluate(distance);

			// Calculate our direction
			Vector3 direction_to_tornado 	= (m_transform.position - object_to_apply_force.transform.position).normalized;
			Vector3 centripetal_direction 	= direction_to_tornado * m_centripetal_force_multiplier;
			Vector3 upward_direction 		= Vector3.up * m_upward_force_multiplier;
			// Inward direction crossed with up gives a horizontal tangent that makes objects
			// circle the centre.
			Vector3 tangential_direction 	= Vector3.Cross(direction_to_tornado, Vector3.up) * m_tangential_force_multiplier;
			Vector3 final_direction 		= (centripetal_direction + upward_direction + tangential_direction) * final_force_multiplier;

			// Apply the force
			object_to_apply_force.rigidbody.AddForce(final_direction, ForceMode.Acceleration);

			// Apply torque
			object_to_apply_force.rigidbody.AddTorque(m_tornado_torque, ForceMode.Acceleration);
		}
	}

	/*
	 * Initialize our transform and boosts
	 */
	private void Awake()
	{
		m_capsule_collider 	= GetComponent<CapsuleCollider>();
		m_transform 		= transform;
	}

	#endregion

	#region Properties

	/*
	 * Get the objects being pulled by this tornado
	 */
	public List<WorldObject> PulledObjects
	{
		get
		{
			// Builds a new list on every read. Changing it does not affect the tornado.
			return m_pulled_objects.Select(x => x.GetComponent<WorldObject>()).ToList();
		}
	}

	/*
	 * Get the time remaining for this tornado wildcard
	 */
	public float TimeRemaining
	{
		get
		{
			return m_time_remaining;
		}
	}

	#endregion
}
