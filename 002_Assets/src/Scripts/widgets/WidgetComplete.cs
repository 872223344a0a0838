/*
 * Plays a completion effect by activating the object and either snapping its tweens to their end
 * or playing sound, tweens and particles, then after the particle wait time hiding the particles
 * and raising on_particles_complete_event.
 */
using UnityEngine;

public class WidgetComplete : MonoBehaviour
{
	#region Editor variables.

	[SerializeField] private SoundType m_sound_complete = SoundType.None;
	[SerializeField] private float m_sound_complete_delay;
	[SerializeField] private ParticleSystem[] m_particles_complete;
	[SerializeField] private UITweener[] m_tweens_complete;

	#endregion

	#region Delegates

	public static event System.Action<WidgetComplete> on_particles_complete_event;

	#endregion

	#region Functions.

	public void play(bool instant = false)
	{
		NGUITools.SetActive(gameObject, true);

		// Instant mode samples each tween at its end and plays no sound, particles or event.
		if(instant)
		{
			foreach(UITweener tween in m_tweens_complete)
			{
				tween.Sample(1f, true);
			}
		}
		else
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_complete, m_sound_complete_delay);

			UIHelper.play_tweens(m_tweens_complete);

			NGUITools.SetActive(m_particles_complete, true);

			float wait_time = UIHelper.play_particles(m_particles_complete);
			GameHelper.wait_to_call(this, on_particles_complete, wait_time);
		}
	}

	/// <summary>
	/// Only the tweens are rewound; the object stays active.
	/// </summary>
	public void reset()
	{
		UIHelper.reset_tweens(m_tweens_complete);
	}

	private void on_particles_complete()
	{
		NGUITools.SetActive(m_particles_complete, false);

		if(on_particles_complete_event != null)
		{
			on_particles_complete_event(this);
		}
	}

	#endregion
}
