/*
 * Holds per-clip settings set in the inspector. get_setting walks the array and returns the first
 * entry whose clip equals the given one, or null if none does.
 */
using UnityEngine;

[System.Serializable]
public class AnimClipGroupSetting {
	[SerializeField]
	AnimationClip m_animation_clip = null;
	[SerializeField]
	bool m_activate_on_start = false;
	[SerializeField]
	bool m_deactivate_on_stop = false;

	public AnimationClip AnimationClip {
		get {
			return m_animation_clip;
		}
	}
	public bool ActivateOnStart {
		get {
			return m_activate_on_start;
		}
	}
	public bool DeactivateOnStop {
		get {
			return m_deactivate_on_stop;
		}
	}
}

public class AnimClipSettings : MonoBehaviour {
	[SerializeField]
	AnimClipGroupSetting[] m_settings = null;

	public AnimClipGroupSetting get_setting(AnimationClip clip) {
		foreach (var setting in m_settings) {
			if (setting.AnimationClip == clip) {
				return setting;
			}
		}
		return null;
	}
}
