/*
 * Plays this object's child particle systems whenever a matching claw bonus procs, then hides them
 * again after the time that UIHelper.play_particles reports.
 */
using UnityEngine;

public class ClawBonusFxListener : MonoBehaviour
{
	[SerializeField] private bool m_any_type = false;
	[SerializeField] private ClawBonusType m_specific_type = ClawBonusType.Invalid;

	private ParticleSystem[] m_particle_systems;

	public bool AnyType { get { return m_any_type; } }
	public ClawBonusType ClawBonusType { get { return m_specific_type; } }

	private void on_claw_proc_listener(ClawBonusBase claw_bonus)
	{
		if (m_any_type || claw_bonus.ClawBonusType == m_specific_type)
		{
			if (m_particle_systems != null)
			{
				NGUITools.SetActive(m_particle_systems, true);

				float max_time = UIHelper.play_particles(m_particle_systems);

				GameHelper.wait_to_call(this, on_particles_complete, max_time);
			}
		}
	}

	private void on_particles_complete()
	{
		NGUITools.SetActive(m_particle_systems, false);
	}

	private void OnDestroy()
	{
		ClawBonusBase.on_claw_proc_event -= on_claw_proc_listener;
	}

	/// <summary>
	/// Includes inactive children, since the systems stay hidden until a proc; the static event
	/// subscription made here is removed in OnDestroy.
	/// </summary>
	private void Awake()
	{
		m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);

		ClawBonusBase.on_claw_proc_event += on_claw_proc_listener;
	}
}
