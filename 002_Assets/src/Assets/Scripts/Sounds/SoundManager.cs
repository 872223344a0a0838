/*
 * Plays game audio through one music source and two pools of effect sources, one pool for looping
 * sounds and one for one-shot sounds, using sound items found among the object's children in
 * Awake. Each pool maps an AudioSource to the item it last played, so sounds can be stopped, found
 * or paused by type. Music moves between MusicState values through coroutines that change its
 * volume over time, and a counter lets a newer transition cancel an older one. Call on_setup after
 * Awake so that world pause, application pause and machine setup events reach the manager. load
 * and save keep the two mute flags in SaveSystem.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
	private const string MUTE_MUSIC_SAVE_KEY = "SoundManager::MuteMusic";
	private const string MUTE_SFX_SAVE_KEY = "SoundManager::MuteSFX";
	/// <summary>
	/// Size limit for each effect pool; once a pool holds this many sources, a busy source is
	/// reused instead of adding another.
	/// </summary>
	private const int MAX_NUM_AUDIO_SOURCE = 16;

	[SerializeField] private AudioSource m_music_source;
	[SerializeField] private AnimationCurve m_music_fade_in_curve;
	[SerializeField] private float m_music_fade_in_duration;
	[SerializeField] private AnimationCurve m_music_fade_out_curve;
	[SerializeField] private float m_music_fade_out_duration;
	/// <summary>
	/// Fraction of full volume that the music drops to when ducked; lifting returns it to 1, not to
	/// the item's own volume.
	/// </summary>
	[SerializeField, Range(0, 1)] private float m_music_ducked_modifier;
	[SerializeField] private AnimationCurve m_music_ducking_curve;
	[SerializeField] private float m_music_ducking_duration;
	[SerializeField] private AnimationCurve m_music_lifting_curve;
	[SerializeField] private float m_music_lifting_duration;
	[SerializeField] private GameObject m_node_audio_sources_looping;
	[SerializeField] private GameObject m_node_audio_sources_standard;

	/// <summary>
	/// Each pool maps a source to the item it last played, and null means it has played nothing
	/// yet. Entries stay after playback ends, so a non-null value does not mean the source is still
	/// playing.
	/// </summary>
	private Dictionary<AudioSource, SoundItemBase> m_audio_sources_looping;
	private Dictionary<AudioSource, SoundItemBase> m_audio_sources_standard;
	/// <summary>
	/// Playback positions of sources paused by toggle_audio_source; only sources listed here are
	/// restarted on resume.
	/// </summary>
	private Dictionary<AudioSource, float> m_audio_source_pause_times;
	private Dictionary<SoundType, SoundItemBase> m_sounds;
	private MusicState m_music_state;
	/// <summary>
	/// Incremented by each music transition; a running transition quits once it no longer holds the
	/// latest value.
	/// </summary>
	private int m_music_transition_coroutine_id;
	private bool m_mute_music;
	private bool m_mute_sfx;
	private Dictionary<string, SoundItemBase> m_prize_sounds;

	public SoundManager()
		: base()
	{
		m_prize_sounds = new Dictionary<string, SoundItemBase>();
		m_audio_sources_looping = new Dictionary<AudioSource, SoundItemBase>(MAX_NUM_AUDIO_SOURCE);
		m_audio_sources_standard = new Dictionary<AudioSource, SoundItemBase>(MAX_NUM_AUDIO_SOURCE);
		m_audio_source_pause_times = new Dictionary<AudioSource, float>(MAX_NUM_AUDIO_SOURCE * 2 + 1); // +1 for music
	}

	public bool MuteSFX
	{
		get { return m_mute_sfx; }
		set
		{
			m_mute_sfx = value;

			foreach (var kvp in m_audio_sources_looping)
			{
				kvp.Key.mute = value;
			}

			foreach (var kvp in m_audio_sources_standard)
			{
				kvp.Key.mute = value;
			}

			// NGUI's own sound volume follows the same flag, so NGUI sounds are muted along with
			// the pools.
			NGUITools.soundVolume = value ? 0f : 1f;
		}
	}

	public bool MuteMusic
	{
		get { return m_mute_music; }
		set
		{
			m_mute_music = value;
			m_music_source.mute = value;
		}
	}

	public MusicState MusicState
	{
		get { return m_music_state; }
	}

	public void on_setup()
	{
		Main.on_world_pause_event += on_world_pause_listener;
		Main.on_world_unpause_event += on_world_unpause_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		on_setup_internal();
	}

	public void load()
	{
		// The stored flags are applied through the properties, so the pools, the music source and
		// the NGUI volume all update as well.
		MuteMusic = SaveSystem.get_bool(MUTE_MUSIC_SAVE_KEY);
		MuteSFX = SaveSystem.get_bool(MUTE_SFX_SAVE_KEY);
	}

	public void save()
	{
		SaveSystem.set_bool(MUTE_MUSIC_SAVE_KEY, MuteMusic);
		SaveSystem.set_bool(MUTE_SFX_SAVE_KEY, MuteSFX);
	}

	public float get_duration(SoundType sound)
	{
		var sound_item = get_sound(sound);

		// None or unknown sound types return 0 instead of failing.
		if (sound_item == null)
		{
			return 0f;
		}

		return sound_item.AudioClip.length;
	}

	public float get_default_volume(SoundType sound)
	{
		var sound_item = get_sound(sound);

		if (sound_item == null)
		{
			return 0f;
		}

		return sound_item.Volume;
	}

	public AudioSource get_audio_source(SoundType sound_type, bool looping)
	{
		var sound_item = get_sound(sound_type);

		if (sound_item == null)
		{
			return null;
		}

		// Explicit dictionary selection instead of just using looping (conditional) for speed.
		var sources = looping ? m_audio_sources_looping : m_audio_sources_standard;

		// Returns the first source in the pool whose last item had this type, even if that source
		// has since finished playing.
		foreach (var kvp in sources)
		{
			if (kvp.Value != null && kvp.Value.SoundType == sound_type)
			{
				return kvp.Key;
			}
		}

		return null;
	}

	public void play_sound(SoundType sound_type, float delay = 0f)
	{
		StartCoroutine(play_sound_coroutine(sound_type, false, delay));
	}

	public void play_looping_sound(SoundType sound_type, bool unique = true, float delay = 0f)
	{
		// Stop another play of the same sound in the same source.
		// This happens mostly for continuous sounds that our code doesn't
		// know are already playing.
		if (unique)
		{
			foreach (var kvp in m_audio_sources_looping)
			{
				// Only a source that is still playing blocks the new play; a finished source
				// holding the same item does not.
				if (kvp.Value != null && kvp.Value.SoundType == sound_type && kvp.Key.isPlaying)
				{
					return;
				}
			}
		}

		StartCoroutine(play_sound_coroutine(sound_type, true, delay));
	}

	public void stop_sound(SoundType sound_type)
	{
		stop_sound(m_audio_sources_looping, sound_type);
		stop_sound(m_audio_sources_standard, sound_type);
	}

	public void play_music(SoundType sound_type, bool fade_in = false, float delay = 0f)
	{
		var music_sound_item = get_sound(sound_type);

		if (music_sound_item == null)
		{
			return;
		}

		StartCoroutine(play_music_coroutine(music_sound_item, fade_in, delay));
	}

	public void stop_music(bool fade_out = false, float delay = 0f)
	{
		// A delay postpones the whole call, state checks included, by calling back through
		// GameHelper.wait_to_call with no delay.
		if (delay > 0f)
		{
			GameHelper.wait_to_call(this, () =>
			{
				stop_music(fade_out);
			}, delay, false);

			return;
		}

		if (m_music_state == MusicState.Stopped)
		{
			return;
		}

		// Stopping fades the volume to 0 over the fade-out duration, or at once when fade_out is
		// false, and then calls Stop.
		StartCoroutine(transition_music_coroutine(MusicState.FadingOut, MusicState.Stopped, 0f, fade_out ? m_music_fade_out_duration : 0f, m_music_fade_out_curve));
	}

	public void pause_music(bool fade_out = false, float delay = 0f)
	{
		if (delay > 0f)
		{
			GameHelper.wait_to_call(this, () =>
			{
				pause_music(fade_out);
			}, delay, false);

			return;
		}

		// Pausing is ignored when music is stopped or already paused; otherwise it fades to 0 and
		// calls Pause instead of Stop.
		if (m_music_state == MusicState.Stopped || m_music_state == MusicState.Paused)
		{
			return;
		}

		StartCoroutine(transition_music_coroutine(MusicState.FadingOut, MusicState.Paused, 0f, fade_out ? m_music_fade_out_duration : 0f, m_music_fade_out_curve));
	}

	public void duck_music(float delay = 0f)
	{
		if (delay > 0f)
		{
			GameHelper.wait_to_call(this, () =>
			{
				duck_music();
			}, delay, false);

			return;
		}

		// Ducking starts only from states not listed here, such as Playing or FadingIn, and lowers
		// the volume to m_music_ducked_modifier.
		switch (m_music_state)
		{
			case MusicState.Stopped:
			case MusicState.Paused:
			case MusicState.FadingOut:
			case MusicState.Ducking:
			case MusicState.Ducked:
				break;
			default:
				StartCoroutine(transition_music_coroutine(MusicState.Ducking, MusicState.Ducked, m_music_ducked_modifier, m_music_ducking_duration, m_music_ducking_curve));
				break;
		}
	}

	public void lift_music(float delay = 0f)
	{
		if (delay > 0f)
		{
			GameHelper.wait_to_call(this, () =>
			{
				lift_music();
			}, delay, false);

			return;
		}

		// Lifting runs from any state not listed here, such as Ducked or Ducking, and raises the
		// volume to 1 before marking the music as Playing.
		switch (m_music_state)
		{
			case MusicState.Stopped:
			case MusicState.Playing:
			case MusicState.Paused:
			case MusicState.FadingIn:
			case MusicState.Lifting:
				break;
			default:
				StartCoroutine(transition_music_coroutine(MusicState.Lifting, MusicState.Playing, 1f, m_music_lifting_duration, m_music_lifting_curve));
				break;
		}
	}

	private IEnumerator transition_music_coroutine(MusicState state_start, MusicState state_end, float volume_end, float duration, AnimationCurve transition_curve)
	{
		// Claiming a new id makes any older transition exit after its next fixed update, so the
		// last call wins.
		var coroutine_id = ++m_music_transition_coroutine_id;
		var time_start = Time.time;
		var time_normilized = 0f;
		var volume_start = m_music_source.volume;

		// If the music is already in the target state or the duration is zero, the volume and
		// state are set at once and Stop or Pause is applied without waiting.
		if (m_music_state == state_end || duration <= 0f)
		{
			m_music_source.volume = volume_end;
			m_music_state = state_end;

			if (state_end == MusicState.Stopped)
			{
				m_music_source.Stop();
			}
			else if (state_end == MusicState.Paused)
			{
				m_music_source.Pause();
			}

			yield break;
		}

		m_music_state = state_start;

		// The loop also ends if other code changes m_music_state while it waits.
		while (m_music_state == state_start)
		{
			yield return new WaitForFixedUpdate();

			if (coroutine_id != m_music_transition_coroutine_id)
			{
				yield break;
			}

			// Max keeps progress from moving backwards. With a duration of 2 and 1 second passed,
			// progress is 0.5 and the volume is Lerp(start, end, curve(0.5)); at 1 or more the end
			// state is set.
			time_normilized = Mathf.Max(time_normilized, (Time.time - time_start) / duration);
			m_music_source.volume = Mathf.Lerp(volume_start, volume_end, transition_curve.Evaluate(time_normilized));

			if (time_normilized >= 1f)
			{
				m_music_state = state_end;
			}
		}

		// The exact end volume is written after the loop, because the curve's value at the last
		// step need not be exactly 1.
		m_music_source.volume = volume_end;

		if (m_music_state == MusicState.Stopped)
		{
			m_music_source.Stop();
		}
		else if (m_music_state == MusicState.Paused)
		{
			m_music_source.Pause();
		}
	}

	private IEnumerator play_music_coroutine(SoundItemBase sound_item, bool fade_in, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		var clip = sound_item.AudioClip;

		if (clip == null)
		{
			yield break;
		}

		m_music_source.clip = clip;

		// The music starts silent when fading in from Stopped, or whenever it was paused, so that
		// the transition below can raise it to the item's volume.
		if ((fade_in && m_music_state == MusicState.Stopped) || m_music_state == MusicState.Paused)
		{
			m_music_source.volume = 0f;
		}

		if (!m_music_source.isPlaying)
		{
			m_music_source.Play();
		}

		// When the music is already Playing, this transition sets the item's volume at once,
		// because the current state already matches the end state.
		StartCoroutine(transition_music_coroutine(MusicState.FadingIn, MusicState.Playing, sound_item.Volume, fade_in ? m_music_fade_in_duration : 0f, m_music_fade_in_curve));
	}

	private IEnumerator play_sound_coroutine(SoundType sound_type, bool looping, float delay)
	{
		// Looks up the type and hands off to the overload that takes an item; None or unknown
		// types play nothing.
		var sound_item = get_sound(sound_type);

		if (sound_item == null)
		{
			yield break;
		}

		StartCoroutine(play_sound_coroutine(sound_item, looping, delay));
	}

	private IEnumerator play_sound_coroutine(SoundItemBase sound_item, bool looping, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		// Throttle example: with DelayBetweenPlays 0.5 and a last play at 10.0, a request at 10.3
		// is dropped and one at 10.6 plays. The check runs after the delay has passed.
		if (sound_item.DelayBetweenPlays > 0f && Time.time - sound_item.LastPlayTime < sound_item.DelayBetweenPlays)
		{
			yield break;
		}

		var clip = sound_item.AudioClip;

		if (clip == null)
		{
			yield break;
		}

		// Explicit dictionary selection instead of just using looping (conditional) for speed.
		var sources = looping ? m_audio_sources_looping : m_audio_sources_standard;
		var available_source = get_next_available_audio_source(sources);

		// The source is claimed for this item before the world-pause check, so stop_sound and
		// get_audio_source can find it by type.
		sources[available_source] = sound_item;
		available_source.loop = looping;
		available_source.clip = clip;
		available_source.volume = sound_item.Volume;

		// While the world is paused, an item that pauses with the world is loaded onto its source
		// but not started, and its LastPlayTime stays unchanged.
		if (sound_item.PauseWithWorld && Main.IsWorldPaused == true)
		{
			yield break;
		}

		sound_item.LastPlayTime = Time.time;
		available_source.Play();
	}

	private AudioSource get_next_available_audio_source(Dictionary<AudioSource, SoundItemBase> sources)
	{
		AudioSource next_source = null;
		float next_source_clip_length = float.MaxValue;
		
		foreach (var kvp in sources)
		{
			// A source counts as free if it never got an item, had its clip cleared by stop_sound,
			// or is not playing; the first free source found is used.
			if (kvp.Value == null || kvp.Key.clip == null || kvp.Key.isPlaying == false)
			{
				next_source = kvp.Key;
				break;
			}
			else if (sources.Count == MAX_NUM_AUDIO_SOURCE)
			{
				if (next_source == null || next_source.clip.length < next_source_clip_length)
				{
					next_source = kvp.Key;
					next_source_clip_length = next_source.clip.length;
				}
			}
		}

		// If no source is free and the pool has room, a new AudioSource is added to the GameObject
		// of the pool's first source and registered with no item.
		if (next_source == null)
		{
			next_source = sources.Keys.First().gameObject.AddComponent<AudioSource>();
			sources[next_source] = null;
		}

		// Each returned source is stopped and given the current SFX mute state, because mute is
		// set per source.
		next_source.Stop();
		next_source.mute = MuteSFX;
		next_source.playOnAwake = false;

		return next_source;
	}

	private SoundItemBase get_sound(SoundType sound)
	{
		if (sound == SoundType.None)
		{
			return null;
		}

		SoundItemBase sound_item = null;

		if (m_sounds.TryGetValue(sound, out sound_item) == false)
		{
			return null;
		}

		return sound_item;
	}

	private void stop_sound(Dictionary<AudioSource, SoundItemBase> sources, SoundType sound_type)
	{
		foreach (var kvp in sources)
		{
			if (kvp.Value != null && kvp.Value.SoundType == sound_type)
			{
				kvp.Key.Stop();
				// Clearing the clip marks the source as free for get_next_available_audio_source;
				// its item stays in the pool.
				kvp.Key.clip = null;
			}
		}
	}

	private void toggle_audio_source(AudioSource source, bool pause)
	{
		if (pause)
		{
			// Only playing sources get a saved position, so a resume restarts only what a pause
			// actually stopped.
			if (source.isPlaying)
			{
				m_audio_source_pause_times[source] = source.time;
				source.Pause();
			}
		}
		else
		{
			float pause_time = 0f;

			if (m_audio_source_pause_times.TryGetValue(source, out pause_time))
			{
				// The saved position is written after Play, and the entry is then removed, so a
				// second resume does nothing.
				source.Play();
				source.time = pause_time;
				m_audio_source_pause_times.Remove(source);
			}
		}
	}

	private void toggle_sounds_that_pause_with_world(Dictionary<AudioSource, SoundItemBase> sources, bool pause)
	{
		foreach (var kvp in sources)
		{
			// Items without PauseWithWorld, and sources that were never used, keep running through
			// world pauses.
			if (kvp.Value == null || kvp.Value.PauseWithWorld == false)
			{
				continue;
			}

			toggle_audio_source(kvp.Key, pause);
		}
	}

	private void on_world_pause_listener()
	{
		toggle_sounds_that_pause_with_world(m_audio_sources_looping, true);
		toggle_sounds_that_pause_with_world(m_audio_sources_standard, true);
	}

	private void on_world_unpause_listener()
	{
		toggle_sounds_that_pause_with_world(m_audio_sources_looping, false);
		toggle_sounds_that_pause_with_world(m_audio_sources_standard, false);
	}

	private void on_application_pause_listener(bool should_start_new_session)
	{
		toggle_audio_source(m_music_source, true);
	}

	private void on_application_resume_listener(bool should_start_new_session)
	{
		// Only the music source follows application pause. On resume it restarts only when the
		// music is not Stopped and a position was recorded.
		if (m_music_state != MusicState.Stopped)
		{
			toggle_audio_source(m_music_source, false);
		}
	}

	private void Awake()
	{
		Instance = this;

		// Sound items are gathered from all children. A later item with the same SoundType
		// replaces an earlier one, and items of type None are left out of the lookup.
		var sound_items = gameObject.GetComponentsInChildren<SoundItemBase>();

		m_sounds = new Dictionary<SoundType, SoundItemBase>(sound_items.Length);

		foreach (var sound_item in sound_items)
		{
			if (sound_item.AudioClip == null)
			{
			}

			if (sound_item.SoundType != SoundType.None)
			{
				m_sounds[sound_item.SoundType] = sound_item;
			}
		}

		// Each pool starts with every AudioSource on its node object, each mapped to no item.
		var audio_sources_looping = m_node_audio_sources_looping.GetComponents<AudioSource>();
		Array.ForEach(audio_sources_looping, (x) => m_audio_sources_looping.Add(x, null));
		
		var audio_sources_standard = m_node_audio_sources_standard.GetComponents<AudioSource>();
		Array.ForEach(audio_sources_standard, (x) => m_audio_sources_standard.Add(x, null));

		on_awake_internal();
	}

	private void on_setup_internal()
	{
		Main.on_machine_setup_start_event += on_machine_setup_start_listener;
	}

	public void play_loot_sound(LootBase loot, AcquisitionType acquisition_type, float delay = 0.0f)
	{
		// Mission rewards and prize wheel loot play no sound here.
		if ((loot == null) ||
			(acquisition_type == AcquisitionType.MissionReward) ||
			(acquisition_type == AcquisitionType.PrizeWheel))
		{
			return;
		}

		LootPrize loot_prize_sound = (loot as LootPrize);

		if (loot_prize_sound != null)
		{
			// Prize loot plays the sound tied to its UniqueID; any other loot plays
			// BinItemAcquired, without the delay.
			play_prize_sound(loot_prize_sound.UniqueID, delay);
		}
		else
		{
			play_sound(SoundType.BinItemAcquired);
		}
	}

	public void play_prize_sound(string prize_id, float delay = 0f)
	{
		if (string.IsNullOrEmpty(prize_id))
		{
			return;
		}

		SoundItemBase prize_sound = null;

		// Prize sounds skip the SoundType lookup and go straight to the item overload; an unknown
		// id only logs a warning.
		if (m_prize_sounds.TryGetValue(prize_id, out prize_sound))
		{
			StartCoroutine(play_sound_coroutine(prize_sound, false, delay));
		}
		else
		{
			UnityEngine.Debug.LogWarning("Missing SoundItemPrize for UniqueID: " + prize_id, this);
		}
	}

	private void on_machine_setup_start_listener(Machine machine)
	{
		// Each machine setup rewinds the music to its start.
		m_music_source.time = 0f;
	}

	private void on_awake_internal()
	{
		// Prize items are keyed by PrizeUniqueId; when an id repeats, the last child found is
		// kept.
		SoundItemPrize[] prize_sounds = gameObject.GetComponentsInChildren<SoundItemPrize>();

		for (int index = 0; index < prize_sounds.Length; ++index)
		{
			m_prize_sounds[prize_sounds[index].PrizeUniqueId] = prize_sounds[index];
		}
	}
}
