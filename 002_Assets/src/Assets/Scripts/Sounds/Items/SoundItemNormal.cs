/*
 * Returns the single inspector-assigned clip unchanged.
 */
using UnityEngine;

public class SoundItemNormal : SoundItemBase
{
	[SerializeField] private AudioClip m_audio_clip;

	public override AudioClip AudioClip
	{
		get { return m_audio_clip; }
	}
}
