/*
 * Each read returns an entry picked by GameHelper.get_random_entry.
 */
using UnityEngine;

public class SoundItemRandom : SoundItemBase
{
	[SerializeField] private AudioClip[] m_audio_clips;

	public override AudioClip AudioClip
	{
		get { return GameHelper.get_random_entry(m_audio_clips); }
	}
}
