/*
 * Registers static popup-dismiss and screen-show listeners that show this tutorial once the
 * machines screen is active, limited currency can be collected and the UI is not busy. While
 * showing, the screen's WidgetCollect is reparented under the tutorial's interaction object.
 * Collecting currency hides the display and schedules dismissal. On dismiss, the widget is moved
 * back to the parent saved in position_interaction, so that method must run before dismissal.
 */
using UnityEngine;

public class TutorialScreenMachine01 : TutorialBase
{
	[SerializeField]
	private GameObject m_display;

	private WidgetCollect m_screen_widget;
	private Transform m_screen_widget_parent;

	public TutorialScreenMachine01(){}


	new public static void register()
	{
		// With T = TutorialCurrencyLimited01 and U = this tutorial, an unfinished
		// TutorialScreenMachine01 clears TutorialCurrencyLimited01's flag, and registration goes
		// ahead.
		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialCurrencyLimited01, TutorialScreenMachine01>() == true)
		{
			return;
		}

		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// An instance listener, attached only while this tutorial is showing and removed again on
		// the first collection.
		PlayerResourceCurrencyLimited.on_currency_limted_collected_event += on_currency_limited_collected_listener;
	}

	override protected void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Restores the widget to the parent saved in position_interaction.
		UIHelper.reparent(m_screen_widget, m_screen_widget_parent);
	}

	protected override void position_interaction()
	{
		m_screen_widget = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().WidgetCollect;
		m_interaction.transform.position = m_screen_widget.transform.position;
		// The original parent must be saved before reparenting so that on_dismiss_start can put
		// the widget back.
		m_screen_widget_parent = m_screen_widget.transform.parent;

		UIHelper.reparent(m_screen_widget, m_interaction.transform);
	}

	private void on_currency_limited_collected_listener(int amount)
	{
		PlayerResourceCurrencyLimited.on_currency_limted_collected_event -= on_currency_limited_collected_listener;

		NGUITools.SetActive(m_display, false);

		// Delays the dismiss by the flyoff duration for the collected amount.
		float duration = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffScreenCurrencyLimited>(amount);
		GameHelper.wait_to_call(this, dismiss, duration);
	}

	private static void on_popup_dismiss_listener(PopupBase popup)
    {
        unsubscribe_and_show();
    }

    private static void on_screen_show_listener(ScreenBase screen)
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
		// All three checks must pass before the subscriptions are dropped. Until then, each popup
		// dismiss or screen show retries.
		if(MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>() == false)
		{
			return;
		}

		if(false == PlayerResourceCurrencyLimited.Instance.CanCollect)
		{
			return;
		}

        if (is_ui_busy(false) == true)
        {
            return;
        }

        PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;

        ScreenBase.on_screen_show_event -= on_screen_show_listener;

        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenMachine01>();
    }
}
