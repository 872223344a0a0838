/*
 * Holds the inspector settings shared by all sound items: the SoundType, volume, minimum delay
 * between plays and whether the sound pauses with the world. Subclasses decide which AudioClip is
 * played.
 */
using UnityEngine;

public abstract class SoundItemBase : MonoBehaviour
{
	[SerializeField] private SoundType m_sound = SoundType.None;
	[SerializeField] private float m_volume = 1.0f;
	[SerializeField] private float m_delay_between_plays;
	[SerializeField] private bool m_pause_with_world;

	public abstract AudioClip AudioClip { get; }

	public float LastPlayTime { get; set; }

	public SoundType SoundType
	{
		get { return m_sound; }
	}

	public float Volume
	{
		get { return m_volume; }
		set { m_volume = value; }
	}

	public float DelayBetweenPlays
	{
		get { return m_delay_between_plays; }
	}

	public bool PauseWithWorld
	{
		get { return m_pause_with_world; }
	}

	protected virtual void Awake()
	{
		// Measured from time zero, a full delay has then already elapsed before the first play.
		LastPlayTime = -DelayBetweenPlays;
	}
}
