/// <summary>
/// Static register subscribes to limited-currency collection, screen shows (only ScreenMachines
/// counts) and tutorial dismissals, unless the tutorial is already complete. Each of these calls
/// unsubscribe_and_show, which waits until first-session collection is no longer possible and the
/// UI is not busy. It then drops all three subscriptions and asks TutorialManager to show the
/// tutorial. The interaction sits on the first machine's play button, and clicking play dismisses
/// the tutorial, closes the machines screen and sets up machine 0.
/// </summary>
public class TutorialScreenMachine00 : TutorialBase
{
    public TutorialScreenMachine00() { }

    new public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenMachine00>() == true)
        {
            return;
        }

        PlayerResourceCurrencyLimited.on_currency_limted_collected_event += on_currency_limted_collected_listener;

        ScreenBase.on_screen_show_event += on_screen_show_listener;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    public void on_play_click()
    {
        dismiss();

        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().dismiss();

        MonoBehaviourSingleton<Main>.Instance.setup_machine(MonoBehaviourSingleton<MachineManager>.Instance.Machines[0]);
    }

    protected override void position_interaction()
    {
        m_interaction.transform.position = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().get_transform_of_play_button(0).position;
    }

    private static void on_currency_limted_collected_listener(int amount_collected)
    {
        unsubscribe_and_show();
    }

    private static void on_screen_show_listener(ScreenBase screen)
    {
		if(typeof(ScreenMachines) != screen.GetType())
		{
			return;
		}

        unsubscribe_and_show();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
        if (PlayerResourceCurrencyLimited.Instance.CanCollectFirstSession == true)
        {
            return;
        }

        if (is_ui_busy(false) == true)
        {
            return;
        }

        PlayerResourceCurrencyLimited.on_currency_limted_collected_event -= on_currency_limted_collected_listener;

        ScreenBase.on_screen_show_event -= on_screen_show_listener;

        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenMachine00>();
    }
}
