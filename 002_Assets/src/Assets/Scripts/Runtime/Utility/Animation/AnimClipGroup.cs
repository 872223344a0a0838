/*
 * Plays one clip, looked up by Name, on every Animation component among this object's children
 * that was collected into Animations, and keeps them in step. Awake builds the list, the settings
 * list and the initial state speed, so the other members rely on it having run first. blend and
 * blend_backwards play the whole clip forward or backward. blend_partial sets TargetProgress,
 * points Speed toward it and seeks each state to CurrentProgress, and Update then polls every
 * frame and freezes each state once it reaches the target. Playing and stopping also switch the
 * game objects of child AnimClipSettings on or off, according to their setting for this clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimClipGroup : MonoBehaviour {
	[SerializeField]
	AnimationClip m_animation_clip = null;
	/// <summary>
	/// Left empty until Name is first read; the getter then fills it from the clip's name.
	/// </summary>
	string m_name;
	[SerializeField]
	float m_speed = 1.0f;
	WrapMode m_wrap_mode;
	/// <summary>
	/// Set by blend_partial so that Update watches for the target; Update clears it once no state
	/// is still moving.
	/// </summary>
	bool m_check_target_value;
	List<AnimClipSettings> m_anim_clip_settings;

	public List<Animation> Animations { get; private set; }
	public float TargetProgress { get; private set; }
	public float CurrentProgress { get; private set; }
	public float AnimationStartProgress { get; private set; }

	public string Name {
		get {
			if (string.IsNullOrEmpty(m_name) && m_animation_clip != null) {
				m_name = m_animation_clip.name;
			}
			return m_name;
		}
		set {
			m_name = value;
		}
	}
	public float Speed {
		get {
			return m_speed;
		}
		set {
			// The early return keeps an unchanged assignment from seeking every state back to
			// CurrentProgress.
			if (m_speed == value) {
				return;
			}
			m_speed = value;
			// Changing speed also rewrites each state's time from CurrentProgress, not only its
			// speed.
			update_animation_states(true, true);
		}
	}
	public AnimationClip AnimationClip {
		get {
			return m_animation_clip;
		}
		set {
			m_animation_clip = value;
		}
	}
	public WrapMode WrapMode {
		get {
			return m_wrap_mode;
		}
		set {
			m_wrap_mode = value;
			foreach (var animation in Animations) {
				animation[Name].wrapMode = value;
			}
		}
	}
	public bool IsPlaying {
		get {
			foreach (var animation in Animations) {
				if (animation.isPlaying) {
					return true;
				}
			}
			return false;
		}
	}
	public float MaxAnimationTime {
		get {
			float time = 0.0f;
			foreach (var animation in Animations) {
				var animation_state = animation[Name];
				if (animation_state.length > time) {
					time = animation_state.length * Mathf.Abs(animation_state.speed);
				}
			}
			return time;
		}
	}
	public void scan_for_new_animations(AnimationClip clip = null) {
		var search_name = (clip == null) ? Name : clip.name;
		var animations = GetComponentsInChildren<Animation>(true);
		foreach (var animation in animations) {
			// Only animations that hold a state called Name, and whose state name equals the
			// searched clip name, are added.
			if (animation[Name] != null && animation[Name].name == search_name) {
				add(animation);
			}
		}
	}
	public void add(Animation target) {
		if (!Animations.Contains(target)) {
			Animations.Add(target);
		}
	}
	public void blend() {
		foreach (var animation in Animations) {
			apply_settings(animation, true);
			animation.Blend(Name);
		}
		m_check_target_value = false;
	}
	public void blend_partial(float percentage) {
		// Asking for the progress already reached does nothing, so no blend is started.
		if (CurrentProgress == percentage) {
			return;
		}
		update_target_values(percentage);

		foreach (var animation in Animations) {
			apply_settings(animation, true);
			// A fade length of zero brings the clip straight to full weight instead of fading it
			// in.
			animation.Blend(Name, 1.0f, 0.0f);
		}
		m_check_target_value = true;
	}
	public void blend_backwards() {
		stop(true);

		// A negative speed together with a time set to the clip's length plays the clip from its
		// end back to its start.
		Speed = -Mathf.Abs(Speed);
		foreach (var animation in Animations) {
			apply_settings(animation, true);
			animation[Name].time = animation[Name].length;
			animation.Blend(Name);
		}
		m_check_target_value = false;
	}
	public void stop(bool reset_time_to_max = false) {
		foreach (var animation in Animations) {
			animation.Stop(Name);
			apply_settings(animation, false);

			if (reset_time_to_max) {
				AnimationState animation_state = animation[Name];
				animation_state.time = animation_state.length;
			}
		}
		CurrentProgress = reset_time_to_max ? 1.0f : 0.0f;
	}
	void apply_settings(Animation anim, bool activate_game_object) {
		foreach (var anim_clip_settings in m_anim_clip_settings) {
			var setting = anim_clip_settings.get_setting(AnimationClip);
			if (setting == null) {
				continue;
			}
			if (activate_game_object) {
				if (setting.ActivateOnStart) {
					anim_clip_settings.gameObject.SetActive(true);
				}
			} else if (setting.DeactivateOnStop) {
				anim_clip_settings.gameObject.SetActive(false);
			}
		}
	}
	void Update() {
		if (m_check_target_value) {
			bool animating = false;
			foreach (var animation in Animations) {
				AnimationState animation_state = animation[Name];
				if (animation.isPlaying && animation_state.speed != 0.0f) {
					animating = true;
				}
				// A stopped or frozen state counts as finished, so progress jumps to the target.
				if (!animation.isPlaying || animation_state.speed == 0.0f) {
					// done with the animation for some reason
					CurrentProgress = TargetProgress;
				} else {
					// For example, TargetProgress 0.5 on a 2 s clip gives a target_time of 1.0 s;
					// at positive speed, once time reaches 1.0 the state is frozen and
					// CurrentProgress becomes 0.5.
					float target_time = TargetProgress * animation_state.length;
					if (animation_state.length != 0.0f) {
						CurrentProgress = (animation_state.time / animation_state.length);
					}
					if ((Speed > 0.0f && animation_state.time >= target_time)
						 || (Speed < 0.0f && animation_state.time <= target_time)) {
						animation_state.speed = 0.0f;
						CurrentProgress = TargetProgress;
					}
				}
			}
			if (!animating) {
				m_check_target_value = false;
			}
		}
	}
	void update_target_values(float percentage) {
		// Values outside 0 to 1 leave the target, the start and the speed unchanged.
		if (!MathHelper.within_inclusive(percentage, 0.0f, 1.0f)) {
			return;
		}
		AnimationStartProgress = CurrentProgress;
		TargetProgress = percentage;
		// For example, going from CurrentProgress 0.8 to a target of 0.3 makes Speed negative, so
		// the clip plays backward toward the target.
		Speed = (AnimationStartProgress > TargetProgress) ? -Mathf.Abs(Speed) : Mathf.Abs(Speed);

		update_animation_states(true, true);
	}
	void update_animation_states(bool update_speed = true, bool update_time = true) {
		foreach (var animation in Animations) {
			AnimationState animation_state = animation[Name];
			if (update_speed) {
				animation_state.speed = Speed;
			}
			if (update_time) {
				animation_state.time = CurrentProgress * animation_state.length;
			}
		}
	}
	void Awake() {
		TargetProgress = 1.0f;

		Animations = new List<Animation>();
		m_anim_clip_settings = new List<AnimClipSettings>(GetComponentsInChildren<AnimClipSettings>(true));
		// When a clip is assigned, only settings objects that define a setting for that clip are
		// kept; with no clip, all of them stay.
		m_anim_clip_settings.RemoveAll(delegate (AnimClipSettings obj) {
			return (AnimationClip != null && obj.get_setting(AnimationClip) == null);
		});
		if (m_animation_clip != null) {
			Name = m_animation_clip.name;
			scan_for_new_animations(m_animation_clip);
		}

		// Pushes the serialized speed into each state without moving its time.
		update_animation_states(true, false);
	}
}
