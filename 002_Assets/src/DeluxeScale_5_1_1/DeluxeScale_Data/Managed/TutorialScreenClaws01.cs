/// <summary>
/// Shows the upgrade step when TutorialScreenClaws00 is dismissed, and the listener removes itself
/// first. On show it grants resources equal to the selected claw's upgrade cost, tagged with the
/// tutorial source. It skips the grant when no claw is selected. The marker sits on the upgrade
/// button, and dismissing runs on_upgrade_click as if the player had pressed it.
/// </summary>
public class TutorialScreenClaws01 : TutorialBase
{
	public TutorialScreenClaws01(){}


	new public static void register()
	{
		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenClaws01>() == true)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// Add cash so player can afford upgrade
		ClawSaveData claw_data = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenClaws>().SelectedClawData;

		if(claw_data == null)
		{
			return;
		}

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(MonoBehaviourSingleton<ClawHelper>.Instance.get_upgrade_cost(claw_data), PlayerResourceSource.Tutorial);
	}

	protected override void position_interaction()
	{
		m_interaction.transform.position = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenClaws>().TransformButtonUpgrade.position;
	}

	override protected void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Emulate a player click on the upgrade button
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenClaws>().on_upgrade_click();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if(typeof(TutorialScreenClaws00) != tutorial.GetType())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenClaws01>();
	}
}
