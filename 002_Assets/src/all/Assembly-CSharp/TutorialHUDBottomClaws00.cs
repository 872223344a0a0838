/// <summary>
/// Points the player at the HUD claws button and opens it on dismiss, once the player owns a number
/// of claws other than one, at least one claw is unviewed, no bin-claw flyoff is active and no UI
/// is busy. Rechecks on HUDBottom show, popup dismissal and bin-claw flyoff dismissal.
/// </summary>
public class TutorialHUDBottomClaws00 : TutorialBase
{
	public static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialHUDBottomClaws00>())
		{
			HUDBottom.on_hud_bottom_show_event += on_hud_bottom_show_listener;
			FlyoffBase.on_dismiss_event += on_flyoff_dismiss_listener;
			PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		UIManager.HUDBottom.on_claws_click();
	}

	protected override void position_interaction()
	{
		m_interaction.transform.position = UIManager.HUDBottom.TransformClaws.position;
	}

	private static void on_flyoff_dismiss_listener(FlyoffBase flyoff)
	{
		// Only bin-claw flyoffs (including subclasses, since is matches them) trigger a recheck.
		if (flyoff is FlyoffBinClaw)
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

	private static void unsubscribe_and_show()
	{
		// A count other than one also passes with zero claws, but then Find returns null and the
		// check fails.
		if (MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count != 1 && MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Find((ClawSaveData x) => !x.Viewed) != null && !MonoBehaviourSingleton<FlyoffManager>.Instance.is_active<FlyoffBinClaw>() && !TutorialBase.is_ui_busy())
		{
			HUDBottom.on_hud_bottom_show_event -= on_hud_bottom_show_listener;
			FlyoffBase.on_dismiss_event -= on_flyoff_dismiss_listener;
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialHUDBottomClaws00>();
		}
	}
}
