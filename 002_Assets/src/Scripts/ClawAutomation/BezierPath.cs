/*
 * Keeps a chain of control points both as serialized local-space vectors and as child transforms,
 * and moves a target along a smooth curve through them, in edit mode as well as at runtime.
 * validate_transforms rebuilds the set of children, and refresh_points and refresh_transforms copy
 * positions between the children and the vectors, in opposite directions. play activates the
 * object, stores per-run Options (endpoint overrides, jitter, duration, events) and starts a
 * coroutine that advances t from 0 to 1 and calls evaluate. evaluate gives each point an equal
 * share of t: a straight half-segment at each end, and quadratic Bezier pieces between the
 * midpoints of the other points. The Options are cleared after the finished event fires.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class BezierPath : MonoBehaviour 
{
	private const string CONTROL_POINT = "ControlPoint";
	
	#region editor
	[Range(3, 20)]
	[SerializeField]
	private int m_num_points = 3;

	[Range(0, 1f)]
	[SerializeField]
	private float m_t;

	[SerializeField]
	[HideInInspector]
	private Vector3[] m_points;

	[SerializeField]
	[HideInInspector]
	private List<Transform> m_transforms;

	[SerializeField]
	private Transform m_target;

	[SerializeField]
	private bool m_look_at_path;

	[SerializeField]
	private Vector3 m_jitter_start = MathHelper.VECTOR3_ZERO;

	[SerializeField]
	private Vector3 m_jitter_waypoints = MathHelper.VECTOR3_ZERO;

	[SerializeField]
	private float m_duration;
	#endregion

	/// <summary>
	/// Per-run settings set by reset_to_beginning; where set, they override the serialized fields,
	/// and they return to default when a run ends.
	/// </summary>
	private Options m_options = default(Options);

	#region properties
	public bool Playing { get; private set; }

	/// <summary>
	/// A positive per-run duration wins over the serialized one; both may be zero, which
	/// play_coroutine treats as one second.
	/// </summary>
	public float Duration { get { return m_options.duration > 0 ? m_options.duration : m_duration; } }

	public Vector3[] Points
	{
		get { return m_points; }
		// The point count follows the array length, which can fall outside the inspector range,
		// and the children are then moved to match.
		set
		{
			m_points = value;
			m_num_points = m_points.Length;
			refresh_transforms();
		}
	}

	public Transform Target
	{
		get { return m_target; }
		set { m_target = value; }
	}
	#endregion

	#region public methods
	public void validate_jitter()
	{
		MathHelper.abs(ref m_jitter_start);
		MathHelper.abs(ref m_jitter_waypoints);
	}

	public void validate_transforms(bool use_transforms = true)
	{
		// Rebuilds only when the child count no longer matches m_num_points.
		if(m_points != null && m_transforms != null && m_num_points == m_transforms.Count)
			return;

		m_transforms = new List<Transform>();
		// Includes inactive children; the path's own transform is returned too and is removed
		// next.
		m_transforms.AddRange(GetComponentsInChildren<Transform>(true));
		m_transforms.Remove(transform);

		for(int i = 0; i < m_transforms.Count; ++i)
		{
			// A child survives only if its name starts with the prefix and it carries a
			// BezierControlPoint; destroying it also destroys its descendants.
			if(m_transforms[i].name.IndexOf(CONTROL_POINT) != 0 || m_transforms[i].GetComponent<BezierControlPoint>() == null)
			{
				DestroyImmediate(m_transforms[i].gameObject);
			}
		}

		// Destroyed Unity objects compare equal to null, so this drops the entries destroyed
		// above.
		m_transforms.RemoveAll(x => x == null);

		// The two-digit index in each name makes name order match point order, e.g. ControlPoint02
		// before ControlPoint10.
		m_transforms.Sort(delegate(Transform x, Transform y)
		{
			return x.name.CompareTo(y.name);
		});

		// Children past the requested count are destroyed, so shrinking the count removes the last
		// points.
		for(int i = m_num_points; i < m_transforms.Count; ++i)
		{
			DestroyImmediate(m_transforms[i].gameObject);
		}

		m_transforms.RemoveAll(x => x == null);

		for(int i = 0; i < m_num_points; ++i)
		{
			if(i >= m_transforms.Count)
			{
				// Missing points are created at the path origin, named by their index.
				GameObject go_control_point = new GameObject(CONTROL_POINT + i.ToString("00"));
				go_control_point.transform.parent = transform;
				GameHelper.reset_locals(go_control_point.transform);
				go_control_point.AddComponent<BezierControlPoint>().BezierPath = this;
				m_transforms.Add(go_control_point.transform);
			}	
		}
	}

	/// <summary>
	/// Needs at least m_num_points children, so validate_transforms must have run first; scale and
	/// rotation are reset so that only position matters.
	/// </summary>
	public void refresh_points()
	{
		m_points = new Vector3[m_num_points];

		for(int i = 0; i < m_num_points; ++i)
		{
			m_transforms[i].localScale = MathHelper.VECTOR3_ONE;
			m_transforms[i].localRotation = MathHelper.QUATERNION_IDENTITY;
			m_points[i] = m_transforms[i].transform.localPosition;
		}
	}

	/// <summary>
	/// Inverse of refresh_points; m_points must hold at least m_num_points entries.
	/// </summary>
	public void refresh_transforms()
	{
		validate_transforms(true);

		for(int i = 0; i < m_num_points; ++i)
		{
			m_transforms[i].localScale = MathHelper.VECTOR3_ONE;
			m_transforms[i].localRotation = MathHelper.QUATERNION_IDENTITY;
			m_transforms[i].transform.localPosition = m_points[i];
		}
	}

	/// <summary>
	/// Endpoint overrides are applied before evaluate(0), so the target starts at the overridden
	/// first point.
	/// </summary>
	public void reset_to_beginning(Options bezier_params)
	{
		m_options = bezier_params;
		refresh_start();
		refresh_end();
		evaluate(0f); 
	}

	public void play(Options bezier_params)
	{
		// Activated first, because Unity cannot start a coroutine on an inactive GameObject.
		gameObject.SetActive(true);
		reset_to_beginning(bezier_params);
		StartCoroutine(play_coroutine());
	}
	#endregion

	private void apply_waypoint_jitter()
	{
		if (m_jitter_waypoints == MathHelper.VECTOR3_ZERO &&
			m_options.jitter_waypoints == MathHelper.VECTOR3_ZERO)
		{
			return;
		}

		// Only interior points are jittered. Each is first re-read from its child transform, so
		// offsets do not build up across runs.
		for (int i = 1; i < m_num_points - 1; ++i)
		{
			m_points[i] = m_transforms[i].transform.localPosition;

			if(m_options.jitter_waypoints != MathHelper.VECTOR3_ZERO)
			{
				MathHelper.jitter(ref m_points[i], m_options.jitter_waypoints);
			}
			else if (m_jitter_waypoints != MathHelper.VECTOR3_ZERO)
			{
				MathHelper.jitter(ref m_points[i], m_jitter_waypoints);
			}
		}
	}

	private void refresh_start()
	{
		if(m_options.start != null)
		{
			// A Transform start is taken from its current world position and converted into the
			// path's local space; a Vector3 start is treated as a world position.
			if (m_options.start is Transform)
			{
				m_points[0] = transform.InverseTransformPoint((m_options.start as Transform).position);
			}
			else if (m_options.start is Vector3?)
			{
				m_points[0] = transform.InverseTransformPoint(((Vector3?)m_options.start).Value);
			}
		}

		// Start jitter applies only while a run is playing, so reset_to_beginning places the
		// unjittered start and play_coroutine's second call adds the jitter. With no start
		// override, the jitter applies to the current first point.
		if(Playing)
		{
			if (m_options.jitter_start != MathHelper.VECTOR3_ZERO)
			{
				MathHelper.jitter(ref m_points[0], m_options.jitter_start);
			}
			else if(m_jitter_start != MathHelper.VECTOR3_ZERO)
			{
				MathHelper.jitter(ref m_points[0], m_jitter_start);
			}
		}
	}

	private void refresh_end()
	{
		if (m_options.end == null)
			return;

		if(m_options.end is Transform)
		{
			m_points[m_points.Length - 1] = transform.InverseTransformPoint((m_options.end as Transform).position);
		}
		else if(m_options.end is Vector3?)
		{
			m_points[m_points.Length - 1] = transform.InverseTransformPoint(((Vector3?)m_options.end).Value);
		}
	}

	/// <summary>
	/// The do-while always evaluates t = 0 at least once.
	/// </summary>
	private IEnumerator play_coroutine()
	{
		Playing = true;
		m_options.execute_on_play_event();

		// Refresh
		refresh_start();
		apply_waypoint_jitter();

		// dt
		float dt = 1f / (Duration > 0f ? Duration : 1f);
		// Example: a Duration of 2 gives a rate of 0.5, so t reaches 1 after about 2 seconds of
		// accumulated deltaTime.
		float t = 0f;

		// Loop
		do
		{
			evaluate(t);
			t += Time.deltaTime * dt;
			yield return new WaitForFixedUpdate();
		}
		while(t < 1f);

		// Evaluate once more at end point
		evaluate(1f);

		// Deactivate
		gameObject.SetActive(false);
		Playing = false;
		m_options.execute_on_finished_event();
		// Resetting also drops the event subscribers, so each handler fires once per play.
		m_options = default(Options);
	}

	private void evaluate(float t)
	{
		if(m_target == null)
			return;

		Vector3 position = MathHelper.VECTOR3_ZERO;
		Vector3 direction = MathHelper.VECTOR3_ZERO;

		evaluate(t, out position, out direction);
		m_target.localPosition = position;

		// The direction is the unnormalized derivative of the curve at t.
		if (m_look_at_path || m_options.look_at_path)
		{
			m_target.rotation = Quaternion.LookRotation(direction);
		}
	}

	private void evaluate(float raw_t, out Vector3 position, out Vector3 direction)
	{
		// Example with 3 points: t = 0.5 gives raw 1.5, so idx = 1 and the local t is 0.5 in the
		// middle piece. t = 1 gives raw 3, which is clamped to idx 2 with a local t of 1, ending
		// exactly on the last point.
		raw_t *= (float)m_points.Length;

		int idx = Mathf.Clamp(Mathf.FloorToInt(raw_t), 0, m_points.Length - 1);
		float t = raw_t - (float)idx;

		Vector3 start = MathHelper.VECTOR3_ZERO;
		Vector3 end = MathHelper.VECTOR3_ZERO;
		Vector3 control = MathHelper.VECTOR3_ZERO;

		// The first and last pieces are linear, between an endpoint and the midpoint next to it.
		if (idx == 0)
		{
			start = m_points[0];
			end = (m_points[1] + m_points[0]) * 0.5f;
			position = Vector3.Lerp(start, end, t);
			direction = (end - start);
		}
		else if(idx == m_points.Length - 1)
		{
			int id = m_points.Length - 1;
			start = (m_points[id - 1] + m_points[id]) * 0.5f;
			end = m_points[id];
			position = Vector3.Lerp(start, end, t);
			direction = (end - start);
		}
		else
		{
			// Refresh end point which depends on scalar inverse transform point that cannot be known until after FixedUpdate
			if (m_options.end_moves && idx == m_num_points - 2)
			{
				// This is the last curved piece before the final linear piece, which reads the end
				// point, so a moving end target is re-read on every evaluate here.
				refresh_end();
			}

			// Each inner piece runs from midpoint to midpoint, with the point itself as the
			// control, so neighbouring pieces meet with matching tangents.
			start = (m_points[idx - 1] + m_points[idx]) * 0.5f;
			end = (m_points[idx + 1] + m_points[idx]) * 0.5f;
			control = m_points[idx];
			
			position = bezier_interpolate(start, end, control, t);
			direction = bezier_direction(start, end, control, t);
		}
	}

	/// <summary>
	/// The derivative of the quadratic Bezier, 2(1-t)(control-start) + 2t(end-control), written out
	/// in expanded form.
	/// </summary>
	private Vector3 bezier_direction(Vector3 start, Vector3 end, Vector3 control, float t)
	{
		return (2 * start - 4 * control + 2 * end) * t + 2 * control - 2 * start;
	}

	private Vector3 bezier_interpolate(Vector3 start, Vector3 end, Vector3 control, float t)
	{
		float inverse_t = 1f - t;
		return inverse_t * inverse_t * start + 2 * inverse_t * t * control + t * t * end;
	}

	/// <summary>
	/// start and end each take a Transform, a Vector3 or null, where null keeps the serialized
	/// endpoint. Handlers are added to the struct before it is passed in by value.
	/// </summary>
	[System.Serializable]
	public struct Options
	{
		public object start;// : Vector3 or Transform
		public object end;// : Vector3 or Transform
		public Vector3 jitter_start;
		public Vector3 jitter_waypoints;
		public float duration;
		public bool end_moves; // Whether to refresh end target's position each FixedUpdate
		public bool look_at_path;

		public event System.Action on_play_event;
		public event System.Action on_finished_event;

		internal void execute_on_play_event()
		{
			if (on_play_event != null)
			{
				on_play_event();
			}
		}

		internal void execute_on_finished_event()
		{
			if (on_finished_event != null)
			{
				on_finished_event();
			}
		}
	}
}
