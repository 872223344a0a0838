/// <summary>
/// Chains a tutorial after TutorialJoystick01: unless has_completed_tutorial reports true for it
/// paired with TutorialToastPrizeLine01, register subscribes a static listener that removes itself
/// and shows this tutorial when a TutorialJoystick01 is dismissed. On show, it runs the base start,
/// then removes the world-object focus through wait_to_call with a zero delay.
/// </summary>
public class TutorialHUDBottomGrab01 : TutorialHUDBottomGrab00
{
	public TutorialHUDBottomGrab01(){}


	new public static void register()
	{
		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialHUDBottomGrab01, TutorialToastPrizeLine01>() == true)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		GameHelper.wait_to_call(this, MonoBehaviourSingleton<TutorialManager>.Instance.remove_focus_on_world_object, MathHelper.FLOAT_ZERO);
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if(typeof(TutorialJoystick01) != tutorial.GetType())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialHUDBottomGrab01>();
	}
}
