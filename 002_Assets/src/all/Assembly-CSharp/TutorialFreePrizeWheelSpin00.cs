/// <summary>
/// Shows once the player holds a non-zero number of prize wheel spins and no UI is busy, checking
/// after each popup dismissal or HUDBottom show; it points at the HUD wheel button and opens the
/// prize wheel screen when dismissed.
/// </summary>
public class TutorialFreePrizeWheelSpin00 : TutorialBase
{
	public static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialFreePrizeWheelSpin00, TutorialScreenPrizeWheel01>())
		{
			PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
			HUDBottom.on_hud_bottom_show_event += on_hud_bottom_show_listener;
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>().show();
	}

	protected override void position_interaction()
	{
		m_interaction.transform.position = UIManager.HUDBottom.TransformWheel.position;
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
		// Both listeners are removed only when it shows, so a busy UI or zero spins just waits for
		// the next event.
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.PrizeWheelSpin) != 0 && !TutorialBase.is_ui_busy())
		{
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			HUDBottom.on_hud_bottom_show_event -= on_hud_bottom_show_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialFreePrizeWheelSpin00>();
		}
	}
}
