/*
 * Base for the prize-line toast tutorials. It shows after a bin prize fly-off finishes, once
 * TutorialHUDBottomGrab00 is complete and no popup or screen is open. Showing pauses the toaster's
 * prize-line toast and can fade the toaster background. Dismissing dismisses that toast and
 * removes the fade. Subclasses inherit these show and dismiss steps and supply their own triggers.
 */
using UnityEngine;

public class TutorialToastPrizeLine00 : TutorialBase
{
    #region Static

    public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialToastPrizeLine00>())
        {
            return;
        }
        ToastPrizeLine.on_flyoff_bin_prize_finished_event += on_flyoff_bin_prize_finished_listener;
    }

    private static void on_flyoff_bin_prize_finished_listener()
    {
        if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialHUDBottomGrab00>())
        {
            return;
        }
        // With a popup or screen open, the listener stays subscribed, so the next finished fly-off
        // tries again.
        if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
        {
            return;
        }
        ToastPrizeLine.on_flyoff_bin_prize_finished_event -= on_flyoff_bin_prize_finished_listener;
        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialToastPrizeLine00>();
    }

    #endregion

    #region Inherited

    protected override void on_show_start()
    {
        base.on_show_start();
        UIManager.Toaster.ToastPrizeLine.pause();
        // The same flag is read on show and on dismiss, so the fade is switched off only when it
        // was switched on.
        if (m_toaster_faded_background)
        {
            UIManager.Toaster.faded_background_on();
        }
    }
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // The paused toast is dismissed rather than resumed.
        UIManager.Toaster.ToastPrizeLine.dismiss();
        if (m_toaster_faded_background)
        {
            UIManager.Toaster.faded_background_off();
        }
    }

    #endregion

    [SerializeField]
    private bool m_toaster_faded_background;
}
