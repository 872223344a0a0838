/*
 * Loads the clip from ResourceManager by id on first read and caches it in a protected field that
 * subclasses can clear.
 */
using UnityEngine;

public class SoundItemResource : SoundItemBase
{
	[SerializeField] protected ResourceID m_resource_id = new ResourceID();
	protected AudioClip m_audio_clip = null;

	public override AudioClip AudioClip
	{
		get
		{
			// A null result is retried on the next read.
			if (m_audio_clip == null)
			{
				m_audio_clip = ResourceManager.load<AudioClip>(m_resource_id);
			}
			
			return m_audio_clip;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}
}
