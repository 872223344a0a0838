/// <summary>
/// Points at the newest claw on ScreenClaws once TutorialHUDBottomClaws00 is complete. The static
/// listener acts only on a ScreenClaws show where the inventory holds more than one claw and at
/// least one is unviewed. Until all checks pass it stays subscribed and retries on later shows.
/// Dismissing calls view_new on that screen.
/// </summary>
public class TutorialScreenClaws00 : TutorialBase
{
	public TutorialScreenClaws00(){}


	new public static void register()
	{
		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenClaws00>() == true)
		{
			return;
		}

		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}

	override protected void on_show_start()
	{
		base.on_show_start();
	}

	override protected void position_interaction()
	{
		m_interaction.transform.position = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenClaws>().TransformClawNew.position;
	}

	override protected void on_dismiss_start()
	{
		base.on_dismiss_start();

		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenClaws>().view_new();
	}

	private static void on_screen_show_listener(ScreenBase screen)
	{
		if(typeof(ScreenClaws) != screen.GetType())
		{
			return;
		}

		if(MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count == 1 || MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Find(x => x.Viewed == false) == null)
		{
			return;
		}

		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialHUDBottomClaws00>() == false)
		{
			return;
		}

		ScreenBase.on_screen_show_event -= on_screen_show_listener;

		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenClaws00>();
	}
}
