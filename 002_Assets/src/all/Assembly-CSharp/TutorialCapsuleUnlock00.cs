/*
 * Records the latest resource-capsule unlock reward and, on any later popup or screen dismissal
 * while the world is set up and no UI is busy, shows this tutorial. On show it spawns a matching
 * capsule through the tutorial spawn source and has the tutorial manager focus on it until
 * dismissal. Subclasses override get_capsule_to_spawn and keep their own static state and
 * listeners.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialCapsuleUnlock00 : TutorialBase
{
	[SerializeField]
	private PlayerResourceType m_resource_type;

	/// <summary>
	/// Set by the unlock event; while it is null the tutorial never shows.
	/// </summary>
	private static RewardLevelUnlockCapsule s_unlock_capsule = null;

	public static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialCapsuleUnlock00>())
		{
			PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
			ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
			RewardLevelUnlockCapsule.on_level_reward_unlock_capsule_event += on_level_reward_unlock_capsule_listener;
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		LootCapsule capsule_to_spawn = get_capsule_to_spawn();
		// With no matching capsule there is nothing to point at, so the tutorial dismisses itself
		// right away.
		if (capsule_to_spawn == null)
		{
			dismiss();
			return;
		}
		WorldObject world_object = MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(capsule_to_spawn, SpawnSource.Tutorial, true);
		// The focus is removed again in on_dismiss_start.
		MonoBehaviourSingleton<TutorialManager>.Instance.focus_on_world_object(world_object, float.MaxValue);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		MonoBehaviourSingleton<TutorialManager>.Instance.remove_focus_on_world_object();
	}

	protected virtual LootCapsule get_capsule_to_spawn()
	{
		List<LootCapsule> current_capsules = MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules<LootCapsuleResource>();
		foreach (LootCapsuleResource item in current_capsules)
		{
			// Returns the first non-null resource capsule with non-zero Utility whose reward type
			// matches m_resource_type.
			if (item != null && item.Utility != 0f && item.RewardGenerator.Type == m_resource_type)
			{
				return item;
			}
		}
		return null;
	}

	private static void on_level_reward_unlock_capsule_listener(RewardLevelUnlockCapsule unlock_capsule)
	{
		if (unlock_capsule.CapsuleType == CapsuleType.Resource)
		{
			s_unlock_capsule = unlock_capsule;
		}
	}

	private static void on_popup_dismiss_listener(PopupBase popup)
	{
		unsubscribe_and_show();
	}

	private static void on_screen_dismiss_listener(ScreenBase popup)
	{
		unsubscribe_and_show();
	}

	private static void unsubscribe_and_show()
	{
		if (s_unlock_capsule != null && Main.IsWorldSetup && !TutorialBase.is_ui_busy())
		{
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			ScreenBase.on_screen_dismiss_event -= on_screen_dismiss_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialCapsuleUnlock00>();
		}
	}
}
