/// <summary>
/// Walks the player through the grab button when the bottom HUD first shows, unless the manager
/// reports this tutorial and TutorialToastPrizeLine00 completed. On show, the rope centers on the
/// manager's focus object, or after a delayed call on the nearest LootPrize. On dismiss, the focus
/// object is given a guaranteed grip and a grab is fired. The interaction marker is placed on the
/// grab button.
/// </summary>
public class TutorialHUDBottomGrab00 : TutorialBase
{
	public static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialHUDBottomGrab00, TutorialToastPrizeLine00>())
		{
			HUDBottom.on_hud_bottom_show_event += on_hud_bottom_show_listener;
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		Rope.on_rope_center_on_object_event += on_rope_center_on_object_listener;
		if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentFocusObject == null)
		{
			// Without a focus object, the rope targets the nearest LootPrize in a deferred call.
			GameHelper.wait_to_call(this, delegate
			{
				MonoBehaviourSingleton<Rope>.Instance.center_on_closet_object<LootPrize>();
			});
		}
		else
		{
			MonoBehaviourSingleton<Rope>.Instance.center_on_object(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentFocusObject);
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// Guaranteeing the grip before triggering the grab lets this grab take the focus object.
		ClawManager.Current.guarantee_next_grip(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentFocusObject);
		UIManager.HUDBottom.on_grab_click();
	}

	protected override void position_interaction()
	{
		m_interaction.transform.position = UIManager.HUDBottom.TransformGrab.position;
	}

	protected void on_rope_center_on_object_listener()
	{
		// The listener only removes itself and does nothing else on centering.
		Rope.on_rope_center_on_object_event -= on_rope_center_on_object_listener;
	}

	private static void on_hud_bottom_show_listener()
	{
		// Unsubscribing first keeps later HUD shows from reopening the tutorial.
		HUDBottom.on_hud_bottom_show_event -= on_hud_bottom_show_listener;
		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialHUDBottomGrab00>();
	}
}
