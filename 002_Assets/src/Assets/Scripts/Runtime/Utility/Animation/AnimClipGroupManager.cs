/*
 * Keeps a lookup from name to AnimClipGroup for this object. The lookup is built on Awake from the
 * object's own AnimClipGroup components, plus one generated group for each animation state in a
 * child Animation that has no group of that name yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimClipGroupManager : MonoBehaviour {
	Animation[] m_animations = null;

	public Dictionary<string, AnimClipGroup> AnimClipGroups { get; private set; }
	public Animation[] Animations {
		get {
			return m_animations;
		}
		private set {
			m_animations = value;
		}
	}

	/// <summary>
	/// Returns null when no group has that name; AnimClipGroups is null until reset_groups has run.
	/// </summary>
	public AnimClipGroup get_group(string name) {
		AnimClipGroup anim_clip_group = null;
		if (AnimClipGroups.TryGetValue(name, out anim_clip_group)) {
			return anim_clip_group;
		}
		return null;
	}

	public void reset_groups() {
		AnimClipGroups = new Dictionary<string, AnimClipGroup>();
		var animation_clip_groups = GetComponents<AnimClipGroup>();
		foreach (var animation_clip_group in animation_clip_groups) {
			AnimClipGroups[animation_clip_group.Name] = animation_clip_group;
		}

		// Passing true includes Animation components on inactive children.
		Animations = GetComponentsInChildren<Animation>(true);

		foreach (var animation in Animations) {
			foreach (AnimationState animation_state in animation) {
				// Generated groups are added as components, so a later call to reset_groups finds
				// them through GetComponents instead of adding more.
				if (!AnimClipGroups.ContainsKey(animation_state.name)) {
					AnimClipGroups[animation_state.name] = gameObject.AddComponent<AnimClipGroup>();

					AnimClipGroups[animation_state.name].Name = animation_state.name;
					AnimClipGroups[animation_state.name].AnimationClip = animation_state.clip;
					if (Application.isPlaying) {
						AnimClipGroups[animation_state.name].scan_for_new_animations(null);
					}
				}
			}
		}
	}

	void Awake() {
		reset_groups();
	}

}
