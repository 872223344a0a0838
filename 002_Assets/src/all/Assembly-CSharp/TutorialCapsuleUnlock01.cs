/*
 * Same flow as TutorialCapsuleUnlock00, but triggered by boost-capsule unlocks and spawning a
 * boost capsule whose acquisition boost matches m_boost. The static field and listeners here hide
 * the base ones, so this tutorial tracks its own unlock and subscriptions separately.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialCapsuleUnlock01 : TutorialCapsuleUnlock00
{
	[SerializeField]
	private BoostType m_boost;

	private static RewardLevelUnlockCapsule s_unlock_capsule = null;

	/// <summary>
	/// new hides the base register, so calling the base one does not register this tutorial; each
	/// class's register is called on its own.
	/// </summary>
	public new static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialCapsuleUnlock01>())
		{
			PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
			ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
			RewardLevelUnlockCapsule.on_level_reward_unlock_capsule_event += on_level_reward_unlock_capsule_listener;
		}
	}

	protected override LootCapsule get_capsule_to_spawn()
	{
		List<LootCapsule> current_capsules = MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules<LootCapsuleBoost>();
		foreach (LootCapsuleBoost item in current_capsules)
		{
			// The first boost capsule with non-zero Utility and a matching boost type wins; a null
			// result makes the inherited on_show_start dismiss.
			if (item.Utility != 0f && item.AcquisitionBoostType == m_boost)
			{
				return item;
			}
		}
		return null;
	}

	private static void on_level_reward_unlock_capsule_listener(RewardLevelUnlockCapsule unlock_capsule)
	{
		if (unlock_capsule.CapsuleType == CapsuleType.Boost)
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
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialCapsuleUnlock01>();
		}
	}
}
