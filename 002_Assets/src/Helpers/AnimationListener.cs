/*
 * Plays the assigned particle system and, unless its sound type is None, that sound through the
 * sound manager.
 */
using UnityEngine;

public class AnimationListener : MonoBehaviour
{
	[SerializeField] private ParticleSystem m_particle_system;
	[SerializeField] private SoundType m_sound_type = SoundType.None;

	public void play_particle_system()
	{
		m_particle_system.Play();

		if(m_sound_type != SoundType.None)
		{
			SoundManager.Instance.play_sound(m_sound_type);
		}
	}
}
