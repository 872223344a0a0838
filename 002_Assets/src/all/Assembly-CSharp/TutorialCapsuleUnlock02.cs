/*
 * Same flow as TutorialCapsuleUnlock00, but triggered by claw-capsule unlocks and spawning the
 * capsule looked up by the configured m_capsule_id; its static state and listeners hide the base
 * class's.
 */
using UnityEngine;

public class TutorialCapsuleUnlock02 : TutorialCapsuleUnlock00
{
	[SerializeField]
	private string m_capsule_id;

	private static RewardLevelUnlockCapsule s_unlock_capsule = null;

	public new static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialCapsuleUnlock02>())
		{
			PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
			ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
			RewardLevelUnlockCapsule.on_level_reward_unlock_capsule_event += on_level_reward_unlock_capsule_listener;
		}
	}

	protected override LootCapsule get_capsule_to_spawn()
	{
		// A null result makes the inherited on_show_start dismiss the tutorial instead of
		// spawning.
		return MonoBehaviourSingleton<CapsuleManager>.Instance.get_capsule(m_capsule_id);
	}

	private static void on_level_reward_unlock_capsule_listener(RewardLevelUnlockCapsule unlock_capsule)
	{
		if (unlock_capsule.CapsuleType == CapsuleType.Claw)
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
		// All three conditions must hold; otherwise the listeners stay subscribed and the next
		// popup or screen dismissal retries.
		if (s_unlock_capsule != null && Main.IsWorldSetup && !TutorialBase.is_ui_busy())
		{
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			ScreenBase.on_screen_dismiss_event -= on_screen_dismiss_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialCapsuleUnlock02>();
		}
	}
}
