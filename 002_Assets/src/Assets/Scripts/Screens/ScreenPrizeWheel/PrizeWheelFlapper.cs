/*
 * Swings a flapper on the prize wheel each time a different collider passes it, then lets it
 * spring back and settle. OnTriggerEnter sets a signed force from the wheel's speed and starts the
 * Ascending state. Update turns the flapper by that force every frame and moves it from Ascending
 * to Descending to Dampening, and finally to Idle. change_directions and calculate_recoil flip the
 * swing and scale the return force by the current angle, and sound_coroutine spaces out the flap
 * sounds.
 */
using UnityEngine;
using System.Collections;

public class PrizeWheelFlapper : MonoBehaviour
{
#region CONFIG
	/// <summary>
	/// Angle in degrees either side of zero within which a weak flap snaps to rest instead of
	/// swinging back again.
	/// </summary>
	private const float STOPPING_THRESHOLD = 4.0f; // Degrees
#endregion
#region PRIVATE
	[SerializeField, Range(0, 159)] private float m_max_angle;
	[SerializeField, Range(0.01f, 0.75f)] private float m_force_per_collision;
	[SerializeField, Range(0.01f, 0.5f)] private float m_recoil_speed;
	[SerializeField, Range(0.11f, 0.9f)] private float m_dampening;
	[SerializeField, Range(0.1f, 3.0f)] private float m_min_force;
	[SerializeField, Range(3, 10)] private float m_max_force;
	[SerializeField, Range(0.01f, 1.0f)] private float m_sound_delay;

	private ScreenPrizeWheel m_screen;
	private FlapState m_state = FlapState.Idle;
	private Transform m_transform;
	/// <summary>
	/// Remembers the last collider that triggered a flap, so the same collider cannot restart the
	/// swing twice in a row.
	/// </summary>
	private Collider m_last_collider;
	private float m_force;
	private float m_recoil;
	/// <summary>
	/// Sign applied to every force; set as the negation of the wheel's Direction and flipped on
	/// each reversal.
	/// </summary>
	private int m_direction;
	private bool m_sound_coroutine_active = false;

	//checks to see if there was a different flap sound playing recently
	private float m_last_sounds_time = -1;
#endregion
#region Enums
	private enum FlapState
	{
		Idle,
		Ascending,
		Descending,
		Dampening
	}
#endregion
#region MONOBEHAVIOUR
	/*
	===============================================================================================
	PUBLIC
	===============================================================================================
	*/
	public void OnTriggerEnter(Collider other)
	{
		if (m_screen == null)
		{
			m_screen = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>();
		}

		if (other == m_last_collider)
		{
			return;
		}

		m_direction = -m_screen.Direction;
		// Force grows with wheel speed and is clamped to the range from m_min_force to m_max_force
		// before the sign is applied; for example, 0.5 per collision at speed 10 gives 5, which is
		// capped to a max of 3 and becomes -3 for direction -1.
		m_force = Mathf.Min(m_force_per_collision * m_screen.CurrentSpeed, m_max_force);
		m_force = Mathf.Max(m_min_force, m_force);
		m_force *= m_direction;
		m_last_collider = other;
		m_state = FlapState.Ascending;
		// Every hit asks for a sound, but sound_coroutine drops the request if one is already
		// waiting.
		StartCoroutine(sound_coroutine());
	}
	
	/*
	===============================================================================================
	PRIVATE
	===============================================================================================
	*/
	private void Update()
	{
		if (m_state == FlapState.Idle)
		{
			return;
		}

		// The flapper turns by the current force every frame, so force is measured in degrees per
		// frame, not per second.
		m_transform.Rotate(0, 0, m_force);

		if (m_state == FlapState.Ascending)
		{
			// It keeps ascending while the force is above the minimum and the flapper is still
			// inside max angle on its side; eulerAngles.z wraps to the range 0 to 360, so the
			// negative side is tested against 360 minus max.
			if (Mathf.Abs(m_force) > m_min_force && 
				((m_direction > 0 && m_transform.localRotation.eulerAngles.z < m_max_angle) ||
				(m_direction < 0 && m_transform.localRotation.eulerAngles.z > 360 - m_max_angle)))
			{
				// Each frame shaves the recoil speed off the force, moving it toward zero.
				m_force -= m_recoil_speed * m_direction;
			}
			else
			{
				change_directions();
			}
		}

		if (m_state == FlapState.Descending)
		{
			if (m_direction > 0 && m_transform.localRotation.eulerAngles.z < m_max_angle)
			{
				m_state = FlapState.Dampening;
			}
			else if (m_direction < 0 && m_transform.localRotation.eulerAngles.z > 360 - m_max_angle)
			{
				m_state = FlapState.Dampening;
			}
			else
			{
				m_force += m_recoil * m_direction;
			}
		}

		// Because the checks run in order, Dampening takes effect in the same frame that
		// Descending switches to it.
		if (m_state == FlapState.Dampening)
		{
			// With m_dampening at 0.5, the force halves each frame: 2, then 1, then 0.5.
			m_force *= (1.0f - m_dampening);
			if (Mathf.Abs(m_force) < m_min_force)
			{
				// Within 4 degrees of zero either way, the flapper snaps to identity and goes
				// idle; otherwise it swings back with a fresh recoil.
				if (m_transform.localRotation.eulerAngles.z < STOPPING_THRESHOLD ||
					m_transform.localRotation.eulerAngles.z > 360 - STOPPING_THRESHOLD)
				{
					m_force = 0.0f;
					m_transform.localRotation = MathHelper.QUATERNION_IDENTITY;
					m_state = FlapState.Idle;
				}
				else
				{
					change_directions();
				}
			}
		}
	}
	
	/*
	===============================================================================================
	PRIVATE
	===============================================================================================
	*/
	private void change_directions()
	{
		// Reverses the swing and restarts it with a recoil scaled by the current angle, entering
		// Descending.
		m_direction *= -1;
		m_recoil = calculate_recoil();
		m_force = m_recoil * m_direction;
		m_state = FlapState.Descending;
	}

	/*
	===============================================================================================
	PRIVATE
	===============================================================================================
	*/
	private float calculate_recoil()
	{
		float t;
		// On the positive side, t is the share of max angle still left before reaching max; on the
		// negative side, it is the distance below 360 over max. With max 60, z 30 gives 0.5 and z
		// 330 also gives 0.5, and Mathf.Lerp clamps t to the range 0 to 1.
		if (m_transform.localRotation.eulerAngles.z < m_max_angle)
		{
			t = (m_max_angle - m_transform.localRotation.eulerAngles.z) / m_max_angle;
		}
		else
		{
			t = ((360 - m_transform.localRotation.eulerAngles.z) / m_max_angle);
		}
		return Mathf.Lerp(0, m_recoil_speed, t);
	}

	/*
	===============================================================================================
	PRIVATE
	===============================================================================================
	*/
	private IEnumerator sound_coroutine()
	{
		// Only one pending sound is allowed per flapper; hits that arrive during a wait are
		// dropped.
		if (m_sound_coroutine_active)
		{
			yield break;
		}

		m_sound_coroutine_active = true;

		// A value of -1 means no sound has played yet. For example, with a delay of 0.2, a last
		// sound at 1.0 and a current time of 1.05, it waits 0.15 s.
		if (m_last_sounds_time != -1)
		{
			float delta = Time.time - m_last_sounds_time;
			if (delta < m_sound_delay)
			{
				yield return new WaitForSeconds(m_sound_delay - delta);
			}
		}

		// The sound type is chosen after any wait, from the force at that moment.
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(Mathf.Abs(m_force) > m_min_force ? SoundType.FlapperSpin : SoundType.FlapperHit);
		m_last_sounds_time = Time.time;
		m_sound_coroutine_active = false;
	}

	/*
	===============================================================================================
	PRIVATE
	===============================================================================================
	*/
	private void Awake()
	{
		// Cached transform used by Update and calculate_recoil; it must be set before the first
		// trigger arrives.
		m_transform = transform;
	}
#endregion
}
