/*
 * A resource-loaded sound tagged with a prize id. Each machine change drops and unloads the cached
 * clip, so the next AudioClip read loads it again.
 */
using UnityEngine;
using System.Diagnostics;

public class SoundItemPrize : SoundItemResource
{
	[SerializeField] private string m_prize_unique_id;

	public string PrizeUniqueId
	{
		get { return m_prize_unique_id; }
	}

	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public void debug_set(int resource_id, string unique_id = null)
	{
		// Null or empty ids leave the current id in place.
		if (string.IsNullOrEmpty(unique_id) == false)
		{
			m_prize_unique_id = unique_id;
		}
	}

	void on_machine_changed_listener(MachineType previous, MachineType current)
	{
		var clip = m_audio_clip;
		// Cleared before unloading so the getter reloads instead of returning the unloaded clip.
		m_audio_clip = null;
		Resources.UnloadAsset(clip);
	}

	protected override void Awake()
	{
		base.Awake();
		MachineManager.on_machine_changed_event += on_machine_changed_listener;
	}
}
