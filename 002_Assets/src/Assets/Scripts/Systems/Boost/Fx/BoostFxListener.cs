/*
 * Switches a GameObject's particle effects and looping sound on or off to follow whether one boost
 * type is active. Awake caches particle systems, subscribes to boost and save-load events, then
 * syncs once; every path ends in toggle_fx. Deactivation can be deferred until the claw reaches
 * Opening.
 */
using UnityEngine;

public class BoostFxListener : MonoBehaviour
{
	[SerializeField] private BoostType m_type                          = BoostType.Invalid;
	[SerializeField] private SoundType m_looping_sound                 = SoundType.None;
	[SerializeField] private bool      m_toggle_emitters               = false;
	[SerializeField] private bool      m_delay_deactive_till_claw_open = false;

	private ParticleSystem  m_particle_system;
	private ParticleSystem[] m_particle_systems_in_children;

	private void refresh_fx()
	{
		Boost boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(m_type);

		// A boost that BoostManager does not return counts as inactive, so effects stop.
		toggle_fx(boost != null && boost.IsActive);
	}

	private void toggle_fx(bool enabled)
	{
		// Without a ParticleSystem on this object, neither particles nor sound change.
		if (m_particle_system == null)
		{
			return;
		}

		if (m_toggle_emitters)
		{
			// GetComponentsInChildren also returns this object's own system, so emitter mode
			// covers it too.
			for (int i = 0; i < m_particle_systems_in_children.Length; i++)
			{
				m_particle_systems_in_children[i].enableEmission = enabled;

				if (enabled)
				{
					m_particle_systems_in_children[i].Play(true);
				}

				else
				{
					m_particle_systems_in_children[i].Stop(true);
				}
			}
		}

		else
		{
			if (enabled)
			{
				m_particle_system.Play(true);
			}

			else
			{
				m_particle_system.Stop(true);
			}
		}

		if (enabled)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_looping_sound(m_looping_sound, true);
		}

		else
		{
			MonoBehaviourSingleton<SoundManager>.Instance.stop_sound(m_looping_sound);
		}
	}

	private void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added)
	{
		if (boost.BoostType != m_type)
		{
			return;
		}

		toggle_fx(true);
	}

	private void on_boost_deactivated_listener(Boost boost)
	{
		if (boost.BoostType != m_type)
		{
			return;
		}

		// Deferral applies only in these two waiting states; otherwise effects stop at once.
		if (m_delay_deactive_till_claw_open && (ClawManager.Current.State == ClawState.WaitingForReturn || ClawManager.Current.State == ClawState.WaitingForRaise))
		{
			ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
		}

		else
		{
			toggle_fx(false);
		}
	}

	private void on_claw_state_change_listener(ClawState state)
	{
		if (state == ClawState.Opening)
		{
			// Unsubscribing first makes the deferral fire once.
			ClawLogic.on_claw_state_change_event -= on_claw_state_change_listener;

			toggle_fx(false);
		}
	}

	private void on_load_game_state_finished_listener(bool success)
	{
		// A loaded save may change boost state, so effects resync from BoostManager.
		refresh_fx();
	}

	private void Awake()
	{
		m_particle_system            = GetComponent<ParticleSystem>();
		m_particle_systems_in_children = GetComponentsInChildren<ParticleSystem>();

		Boost.on_boost_activated_event     += on_boost_activated_listener;
		Boost.on_boost_deactivated_event   += on_boost_deactivated_listener;
		SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;

		refresh_fx();
	}
}
