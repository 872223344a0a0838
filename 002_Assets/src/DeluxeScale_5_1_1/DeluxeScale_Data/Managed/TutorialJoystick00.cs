/*
 * Shows a joystick tutorial in one of two ways. If TutorialToastPrizeLine00 is already complete,
 * it waits for a ScreenMachines show. Otherwise it waits for that tutorial's dismissal. Each
 * listener unsubscribes itself before showing, so it fires at most once per registration. The
 * interaction marker is placed over the joystick knob.
 */
using UnityEngine;

public class TutorialJoystick00 : TutorialBase
{
	public TutorialJoystick00(){}


	public static void register()
	{
		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialJoystick00, TutorialToastPrizeLine01>() == true)
		{
			return;
		}

		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialToastPrizeLine00>() == true)
		{
			ScreenBase.on_screen_show_event += on_screen_show_listener;
		}
		else
		{
			TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
		}
	}

	protected override void position_interaction()
	{
		// With no current joystick the marker stays where it was.
		if(JoystickManager.Current == null)
		{
			return;
		}

		// The knob's world point goes through the UI camera to screen space and back, and the
		// Vector2 cast sets z to 0 when assigned.
		Vector3 screen_position = UICamera.mainCamera.WorldToScreenPoint(JoystickManager.Current.PositionKnob);

		m_interaction.transform.position = (Vector2)UICamera.mainCamera.ScreenToWorldPoint(screen_position);
	}

	private static void on_screen_show_listener(ScreenBase screen)
	{
		if(typeof(ScreenMachines) != screen.GetType())
		{
			return;
		}

		ScreenBase.on_screen_show_event -= on_screen_show_listener;

		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialJoystick00>();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if(typeof(TutorialToastPrizeLine00) != tutorial.GetType())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialJoystick00>();
	}
}
