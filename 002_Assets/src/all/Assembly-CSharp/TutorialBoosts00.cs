/// <summary>
/// Decides once whether the player counts as returning, storing that under a save key, and then
/// either skips this tutorial and TutorialBoosts04 or waits for a trigger. A player below level 2
/// waits for reaching level 2 and then the next popup dismissal, while everyone else waits for the
/// next machine set. Showing it turns saving off, and dismissing it opens the shop on the boosts
/// display.
/// </summary>
public class TutorialBoosts00 : TutorialBase
{
	private const string RETURNING_USER_SAVE_KEY = "TutorialBoosts::IsReturningUser";

	private const int LEVEL_REACHED_TO_ACTIVATE = 2;

	public static void register()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts00, TutorialBoosts04>())
		{
			return;
		}
		if (!ABVariables.SHOP_BOOST_TUTORIAL_ENABLED.Value)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts00>();
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts04>();
		}
		else if (MonoBehaviourSingleton<Player>.Instance.Level == 0)
		{
			// At level 0 the decision waits for the level-loaded event; otherwise it runs at once
			// with the current level.
			Player.on_level_loaded_event += on_level_loaded_event_listener;
		}
		else
		{
			on_level_loaded_event_listener(MonoBehaviourSingleton<Player>.Instance.Level);
		}
	}

	private static void on_level_loaded_event_listener(int level)
	{
		Player.on_level_loaded_event -= on_level_loaded_event_listener;
		// The flag is written only the first time, so later sessions reuse it: first seen at level
		// 3 stores true and both tutorials are skipped; first seen at level 1 stores false.
		if (!SaveSystem.has_key("TutorialBoosts::IsReturningUser"))
		{
			SaveSystem.set_bool("TutorialBoosts::IsReturningUser", MonoBehaviourSingleton<Player>.Instance.Level > 2);
		}
		if (SaveSystem.get_bool("TutorialBoosts::IsReturningUser"))
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts00>();
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts04>();
		}
		else
		{
			register_level_based_listeners(level);
		}
	}

	private static void register_level_based_listeners(int level)
	{
		if (level < 2)
		{
			Player.on_level_increased_event += on_level_increased_listener;
		}
		else
		{
			MachineManager.on_machine_set_event += on_machine_set_listener;
		}
	}

	protected override void on_dismiss_start()
	{
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.Boosts);
		base.on_dismiss_start();
	}

	private static void on_level_increased_listener(int level)
	{
		// Only the exact step to level 2 moves on; the tutorial then waits for the next popup
		// dismissal.
		if (level == 2)
		{
			Player.on_level_increased_event -= on_level_increased_listener;
			PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		}
	}

	private static void on_machine_set_listener(MachineType current)
	{
		unsubscribe_and_show();
	}

	private static void on_popup_dismiss_listener(PopupBase popup)
	{
		unsubscribe_and_show();
	}

	private static void unsubscribe_and_show()
	{
		// The busy check ignores screens; while busy, every listener stays subscribed so the next
		// event retries.
		if (!TutorialBase.is_ui_busy(false))
		{
			Player.on_level_increased_event -= on_level_increased_listener;
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			MachineManager.on_machine_set_event -= on_machine_set_listener;
			// Saving stays off until TutorialBoosts04 is dismissed, which turns it back on.
			Main.IsSavingEnabled = false;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts00>();
		}
	}
}
