/// <summary>
/// Waits for TutorialBoosts02 to be dismissed, then shows this tutorial; dismissing it closes the
/// shop screen before the base dismiss steps.
/// </summary>
public class TutorialBoosts03 : TutorialBase
{
	public static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts03, TutorialBoosts04>())
		{
			TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
		}
	}

	protected override void on_dismiss_start()
	{
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().dismiss();
		base.on_dismiss_start();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		// Compares the exact runtime type, so subclasses of TutorialBoosts02 do not trigger it.
		if (!(tutorial.GetType() != typeof(TutorialBoosts02)))
		{
			TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts03>();
		}
	}
}
