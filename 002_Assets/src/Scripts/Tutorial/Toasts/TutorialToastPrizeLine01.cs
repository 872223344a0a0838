/// <summary>
/// Behaves like TutorialToastPrizeLine00 and inherits its show and dismiss steps, but it waits for
/// TutorialHUDBottomGrab01 instead. Its static register and listener hide the base ones, so each
/// class has its own subscription and removes only its own listener.
/// </summary>
public class TutorialToastPrizeLine01 : TutorialToastPrizeLine00
{
    #region Static

    public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialToastPrizeLine01>())
        {
            return;
        }
        ToastPrizeLine.on_flyoff_bin_prize_finished_event += on_flyoff_bin_prize_finished_listener;
    }

    private static void on_flyoff_bin_prize_finished_listener()
    {
        if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialHUDBottomGrab01>())
        {
            return;
        }
        // A busy UI leaves this listener subscribed for a later fly-off.
        if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
        {
            return;
        }
        ToastPrizeLine.on_flyoff_bin_prize_finished_event -= on_flyoff_bin_prize_finished_listener;
        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialToastPrizeLine01>();
    }

    #endregion
}
