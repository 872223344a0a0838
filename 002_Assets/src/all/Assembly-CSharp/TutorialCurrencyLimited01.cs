/*
 * Waits until limited currency can be collected, the player has made at least two grab attempts,
 * the world is set up, no UI is busy, and both the claw and the rope are in their zero-valued
 * state, rechecking on claw, rope, popup, HUD and app-resume events. Once shown it points at the
 * HUDTop back button; dismissing resets TutorialScreenMachine01 and then triggers that back click.
 */
using UnityEngine;

public class TutorialCurrencyLimited01 : TutorialBase
{
	public static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialCurrencyLimited01, TutorialScreenMachine01>())
		{
			ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
			Rope.on_rope_above_bin_event += on_rope_above_bin_listener;
			Rope.on_rope_state_change_event += on_rope_state_change_listener;
			PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
			HUDBottom.on_hud_bottom_show_event += on_hud_bottom_show_listener;
			SessionManager.OnApplicationResumeEvent += on_application_resume_listner;
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		MonoBehaviourSingleton<TutorialManager>.Instance.reset_tutorial<TutorialScreenMachine01>();
		// The back click is deferred through wait_to_call, with HUDTop as the owner, rather than
		// run inside the dismiss.
		GameHelper.wait_to_call(UIManager.HUDTop, delegate
		{
			UIManager.HUDTop.on_back_click();
		});
	}

	protected override void position_interaction()
	{
		m_interaction.transform.position = UIManager.HUDTop.TransformBack.position;
	}

	private static void on_claw_state_change_listener(ClawState state)
	{
		if (state == 0)
		{
			unsubscribe_and_show();
		}
	}

	private static void on_rope_state_change_listener(RopeState state)
	{
		if (state == 0)
		{
			unsubscribe_and_show();
		}
	}

	private static void on_rope_above_bin_listener(bool above_bin)
	{
		// Moving away from the bin is also a retry point.
		if (!above_bin)
		{
			unsubscribe_and_show();
		}
	}

	private static void on_popup_dismiss_listener(PopupBase popup)
	{
		unsubscribe_and_show();
	}

	private static void on_hud_bottom_show_listener()
	{
		unsubscribe_and_show();
	}

	private static void on_application_resume_listner(bool new_session)
	{
		unsubscribe_and_show();
	}

	private static void unsubscribe_and_show()
	{
		// Any failed check returns with every listener still attached. Claw and rope states are
		// read here as well, since a resume or popup event may arrive mid-grab.
		if (!PlayerResourceCurrencyLimited.Instance.CanCollect || Statistics.NumGrabAttempts < 2 || TutorialBase.is_ui_busy() || !Main.IsWorldSetup || ClawManager.Current.State != 0 || MonoBehaviourSingleton<Rope>.Instance.State != 0)
		{
			return;
		}
		ClawLogic.on_claw_state_change_event -= on_claw_state_change_listener;
		Rope.on_rope_above_bin_event -= on_rope_above_bin_listener;
		Rope.on_rope_state_change_event -= on_rope_state_change_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		HUDBottom.on_hud_bottom_show_event -= on_hud_bottom_show_listener;
		SessionManager.OnApplicationResumeEvent -= on_application_resume_listner;
		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialCurrencyLimited01>();
	}
}
