/*
 * Plays its clips in order, one per read. With three clips, reads return 0, 1, 2, 0.
 */
using UnityEngine;

public class SoundItemSequential : SoundItemBase
{
	[SerializeField] private AudioClip[] m_audio_clips;

	private AudioClip m_current_sound;
	private int m_index;

	public override AudioClip AudioClip
	{
		get
		{
            // An empty array yields null and leaves the index untouched.
            if (m_audio_clips.Length == 0)
            {
                return null;
            }

			m_current_sound = m_audio_clips[m_index];
			
			// Increment and then wrap around if necessary
			m_index = (m_index + 1 >= m_audio_clips.Length) ? 0 : (m_index + 1);
			
			return m_current_sound;
		}
	}
}
