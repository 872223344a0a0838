/*
 * Drives a machine's excitement build-up and celebration from claw and rope events. When the claw
 * grips objects and any passes is_loot_exciting, music is ducked, the build-up sound starts
 * silent, and a coroutine raises the build-up animation and sound volume every 0.1 seconds from
 * how far the rope has travelled. Excitement ends when the last exciting object leaves the grip or
 * the rope reports it is not above the bin. Rare loot effects instead start a celebration that
 * sets m_is_celebrating, so the build-up animation is left to the celebration. Listeners are
 * subscribed in on_awake and removed in on_destroy, and on_awake also fills the animation
 * dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MachineLogicExcitement : MachineLogic
{
	/// <summary>
	/// Seconds between light strip and volume updates, and the wait before the first update.
	/// </summary>
	private const float LIGHT_STRIP_UPDATE_INTERVAL = 0.1f;
	private const int MISSION_EXCITEMENT_MIN_LEVEL = 5;
	
	/// <summary>
	/// Seconds the flashing lights play between the starting and ending celebration animations.
	/// </summary>
	[SerializeField] private float m_celebration_duration;
	
	private AudioSource m_audio_source_build_up;
	
	/// <summary>
	/// Build-up progress taken from the rope's travel fraction. It only rises while a sequence runs
	/// and is set back to 0 when the sequence ends.
	/// </summary>
	private float m_excitement_build_up_value;
	/// <summary>
	/// Blocks a second sequence from starting and keeps the update loop running. Clearing it ends
	/// that loop on its next tick.
	/// </summary>
	private bool m_is_excitement_building_up;
	/// <summary>
	/// While true, the update loop and reset_excitement leave the build-up animation alone.
	/// </summary>
	private bool m_is_celebrating;
	/// <summary>
	/// Keyed by each component's MachineAnimationType. If two components share a type, the last one
	/// read in on_awake wins.
	/// </summary>
	protected Dictionary<MachineExcitementAnimationType, AnimClipGroupMachine> m_machine_animations = new Dictionary<MachineExcitementAnimationType, AnimClipGroupMachine>();
	
	protected override void activate_rare_loot_effects()
	{
		base.activate_rare_loot_effects();
		
		StartCoroutine(celebrate_coroutine());
	}
	
	private void on_grip_listener(List<WorldObject> world_objects)
	{
		// Grips during a running sequence are ignored, so no second update coroutine is started.
		if (world_objects == null || world_objects.Count == 0 || m_is_excitement_building_up)
		{
			return;
		}
		
		foreach(WorldObject world_object in world_objects)
		{
			// The first exciting object starts the sequence, and the remaining objects are not
			// checked.
			if (is_loot_exciting(world_object.LootReference))
			{
				start_excitement_sequence();
				return;
			}
		}
	}
	
	private void start_excitement_sequence()
	{
		m_is_excitement_building_up = true;
		
		MonoBehaviourSingleton<SoundManager>.Instance.duck_music(0);
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.MachineExcitementBuildUp, 0);
		
		m_audio_source_build_up = MonoBehaviourSingleton<SoundManager>.Instance.get_audio_source(SoundType.MachineExcitementBuildUp, false);
		if (m_audio_source_build_up != null)
		{
			// Starts silent so the update coroutine can fade the build-up in with progress.
			m_audio_source_build_up.volume = 0;
		}
		
		StartCoroutine(update_light_strip_coroutine());
	}
	
	private IEnumerator update_light_strip_coroutine()
	{
		AnimClipGroupMachine excitement_build_up = m_machine_animations[MachineExcitementAnimationType.ExcitementBuildUp];
		if (excitement_build_up == null)
		{
			yield break;
		}
		
		// Reset
		excitement_build_up.stop(false);
		excitement_build_up.WrapMode = WrapMode.Default;
		
		// Waits one interval after the reset before the first progress update.
		yield return new WaitForSeconds(LIGHT_STRIP_UPDATE_INTERVAL);
		
		float target_volume = MonoBehaviourSingleton<SoundManager>.Instance.get_default_volume(SoundType.MachineExcitementBuildUp);
		
		while (m_is_excitement_building_up)
		{
			// Light strip
			m_excitement_build_up_value = Mathf.Max(m_excitement_build_up_value, Rope.Instance.get_percentage_traveled());
			excitement_build_up.blend_partial(m_excitement_build_up_value);
			
			// Audio
			if (m_audio_source_build_up != null)
			{
				// Lerp clamps its third argument to 0..1. For example, a target of 0.8 and
				// progress of 0.5 gives volume 0.4.
				m_audio_source_build_up.volume = Mathf.Lerp(0, target_volume, m_excitement_build_up_value);
			}
			
			yield return new WaitForSeconds(LIGHT_STRIP_UPDATE_INTERVAL);
		}
		
		// If the loop ended because a celebration began, the celebration owns the animation, so it
		// is not cleared here.
		if (!m_is_celebrating)
		{
			excitement_build_up.blend_partial(0);
		}
		
		MonoBehaviourSingleton<SoundManager>.Instance.stop_sound(SoundType.MachineExcitementBuildUp);
		m_excitement_build_up_value = 0;
	}
	
	private void on_object_exited_listener(WorldObject world_object)
	{
		// Acts only when a sequence is running and the object that left was itself exciting.
		if(!m_is_excitement_building_up || world_object == null || !is_loot_exciting(world_object.LootReference))
		{
			return;
		}
		
		// Another exciting object still in the grip keeps the excitement going.
		foreach (WorldObject already_exciting in ClawManager.Current.GripDetector.Collisions)
		{
			if (is_loot_exciting(already_exciting.LootReference))
			{
				return;
			}
		}
		
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.MachineExcitementLost, 0);
		reset_excitement();
	}
	
	private void reset_excitement()
	{
		if (!m_is_celebrating)
		{
			AnimClipGroupMachine excitement_build_up = m_machine_animations[MachineExcitementAnimationType.ExcitementBuildUp];
			if(!m_is_celebrating)
			{
				excitement_build_up.blend_partial(0);
			}
		}
		
		MonoBehaviourSingleton<SoundManager>.Instance.stop_sound(SoundType.MachineExcitementBuildUp);
		// Music comes back over the length of the excitement-lost sound.
		MonoBehaviourSingleton<SoundManager>.Instance.lift_music(MonoBehaviourSingleton<SoundManager>.Instance.get_duration(SoundType.MachineExcitementLost));
		m_is_excitement_building_up = false;
		m_excitement_build_up_value = 0;
	}
	
	private IEnumerator celebrate_coroutine()
	{
		AnimClipGroupMachine flashing_lights = m_machine_animations[MachineExcitementAnimationType.Celebration];
		AnimClipGroupMachine celebration_starting = m_machine_animations[MachineExcitementAnimationType.CelebrationStarting];
		AnimClipGroupMachine celebration_ending = m_machine_animations[MachineExcitementAnimationType.CelebrationEnding];
		AnimClipGroupMachine excitement_build_up = m_machine_animations[MachineExcitementAnimationType.ExcitementBuildUp];
		
		// The celebration sound plays even if an animation is missing. In that case neither flag
		// changes.
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.MachineExcitementCelebration, 0);
		
		if (flashing_lights == null || celebration_starting == null || celebration_ending == null || excitement_build_up == null)
		{
			yield break;
		}
		
		// Start
		m_is_celebrating = true;
		// Ends the update loop on its next tick. m_is_celebrating is already true, so that loop
		// will not blank the build-up animation.
		m_is_excitement_building_up = false;
		
		celebration_starting.blend();
		yield return new WaitForSeconds(celebration_starting.MaxAnimationTime);
		
		flashing_lights.blend();
		yield return new WaitForSeconds(m_celebration_duration);
		
		flashing_lights.stop(false);
		excitement_build_up.WrapMode = WrapMode.Default;
		excitement_build_up.stop(true);
		// The build-up animation is restarted and played in reverse, so the lights wind down while
		// the ending animation plays.
		excitement_build_up.blend_backwards();
		
		celebration_ending.blend();
		// Waits for whichever of the two animations is longer.
		yield return new WaitForSeconds(Mathf.Max(celebration_ending.MaxAnimationTime, excitement_build_up.MaxAnimationTime));
		
		// End
		celebration_ending.stop(false);
		excitement_build_up.stop(false);
		m_is_celebrating = false;
		
		// Restores music only if it is still ducked, since reset_excitement may already have
		// lifted it.
		if (MonoBehaviourSingleton<SoundManager>.Instance.MusicState == MusicState.Ducked)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.lift_music(0);
		}
	}
	
	/// <summary>
	/// Checks run in this order: rare loot, a mission's final loot, reaching the next level,
	/// completing a prize line. The first check that passes returns true.
	/// </summary>
	private bool is_loot_exciting(LootBase target_loot)
	{
		// Check if the loot is rare
		if (MachineReference.is_rare(target_loot))
		{
			return true;
		}
		
		// Mission objectives only count from player level 5.
		if (Player.Instance.Level >= MISSION_EXCITEMENT_MIN_LEVEL) 
		{
			// Check if the loot is part of an active Mission
			foreach (MissionSlot slot in MonoBehaviourSingleton<MissionManager>.Instance.Slots) 
			{
				if (slot.Mission == null)
				{
					continue;
				}
				
				ILootObjective loot_objective = slot.Mission.Objective as ILootObjective;
				if (loot_objective == null)
				{
					continue;
				}
				
				if (loot_objective.is_final_loot(target_loot))
				{
					return true;
				}
			}
		}
		
		// Check if it will earn the player an experience point
		int player_xp_amount = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP);
		int next_level_xp_amount = Player.Instance.get_total_xp_requirement(Player.Instance.Level + 1);
		
		int xp_reward = 0;
		foreach(RewardResourceBin resource_bin in target_loot.BinRewards)
		{
			if (resource_bin.ResourceType == PlayerResourceType.XP)
			{
				xp_reward += resource_bin.Amount;
			}
		}
		
		LootCapsuleResource loot_capsule_resource = target_loot as LootCapsuleResource;
		if (loot_capsule_resource != null && loot_capsule_resource.RewardGenerator.Type == PlayerResourceType.XP)
		{
			// The capsule's minimum amount is rounded up. For example, 2.3 counts as 3.
			xp_reward += Mathf.CeilToInt(loot_capsule_resource.RewardGenerator.MinAmount);
		}
		
		// For example, 95 XP held, a 5 XP reward and 100 needed for the next level gives true.
		if (player_xp_amount + xp_reward >= next_level_xp_amount)
		{
			return true;
		}
		
		// Check thresholds
		LootPrize prize = target_loot as LootPrize;
		if (prize != null)
		{
			// A prize counts only when it is one short of its threshold. For example, a threshold
			// of 5 needs a count of 4.
			if (prize.PrizeCount != prize.CurrentBonusLevelThreshold - 1)
			{
				return false;
			}
			
			PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(prize.MachineType, prize.PrizeLineType);
			if (prize_line != null && prize_line.IsMaxed)
			{
				return false;
			}
			
			List<LootPrize> prize_line_prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(prize.MachineType, prize.PrizeLineType, SortType.DisplayName);
			// Every other prize in the line must already be at or above its own threshold, so this
			// prize would be the last one the line needs.
			foreach (LootPrize line_prize in prize_line_prizes)
			{
				if (line_prize != prize && line_prize.PrizeCount < line_prize.CurrentBonusLevelThreshold)
				{
					return false;
				}
			}
			
			return true;
		}
		
		return false;
	}
	
	private void on_rope_above_bin_listener(bool is_above_bin)
	{
		// Called whether or not a sequence is running. Each call stops the build-up sound and
		// lifts the music.
		if (!is_above_bin)
		{
			reset_excitement();
		}
	}
	
	protected override void on_destroy()
	{
		base.on_destroy();
		
		// The events are static, so the handlers must be removed or they would keep firing on a
		// destroyed instance.
		ClawLogic.on_grip_event -= on_grip_listener;
		ClawLogic.on_object_exited_event -= on_object_exited_listener;
		Rope.on_rope_above_bin_event -= on_rope_above_bin_listener;
	}
	
	protected override void on_awake()
	{
		base.on_awake();
		
		ClawLogic.on_grip_event += on_grip_listener;
		ClawLogic.on_object_exited_event += on_object_exited_listener;
		Rope.on_rope_above_bin_event += on_rope_above_bin_listener;
		
		AnimClipGroupMachine[] machine_animations = GetComponents<AnimClipGroupMachine>();
		foreach(AnimClipGroupMachine machine_animation in machine_animations)
		{
			m_machine_animations[machine_animation.MachineAnimationType] = machine_animation;
		}
	}
}
