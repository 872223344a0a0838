/*
 * Shows the prize-line toast tutorial when a prize line completes while no popup or screen is
 * open, then opens the prize-lines screen. The completed line is stored statically. On show, the
 * interaction is hidden and two toast events are awaited: the end of the XP fly-off reveals the
 * dialog, and the end of the choreography reveals the interaction and places it at the bottom HUD
 * prizes button. Dismissal opens ScreenPrizeLines with the stored line.
 */
using UnityEngine;

public class TutorialToastPrizeLine02 : TutorialToastPrizeLine00
{
    #region Static

    /// <summary>
    /// Separate from TutorialScreenPrizeLines00's field of the same name. It is set only right
    /// before this tutorial is shown, and handed to the screen on dismissal.
    /// </summary>
    private static PrizeLine s_complete_prize_line = null;

    public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialToastPrizeLine02>())
        {
            return;
        }
        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
    }

    private static void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
    {
        // Completions while the UI is busy are skipped, and the listener keeps waiting for one
        // with nothing open.
        if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
        {
            return;
        }
        s_complete_prize_line = prize_line;
        PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialToastPrizeLine02>();
    }

    #endregion

    #region Inherited

    protected override void on_show_start()
    {
        base.on_show_start();
        ToastPrizeLine.on_flyoff_xp_finished_event += on_flyoff_xp_finished_listener;
        ToastPrizeLine.on_prize_line_choreography_finished_event += on_prize_line_choreography_finished_listener;
        // Hidden until the choreography finishes. on_prize_line_choreography_finished_listener
        // turns it back on and repositions it.
        NGUITools.SetActive(m_interaction, false);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // Removed here as well, in case the tutorial is dismissed before the choreography event
        // fires.
        ToastPrizeLine.on_prize_line_choreography_finished_event -= on_prize_line_choreography_finished_listener;
        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeLines>().show(s_complete_prize_line);
    }

    protected override void position_interaction()
    {
        m_interaction.transform.position = UIManager.HUDBottom.TransformPrizes.position;
    }

    #endregion

    private void on_flyoff_xp_finished_listener()
    {
        ToastPrizeLine.on_flyoff_xp_finished_event -= on_flyoff_xp_finished_listener;
        // Each listener unsubscribes itself first, so it runs once per showing.
        NGUITools.SetActive(m_dialog, true);
    }

    private void on_prize_line_choreography_finished_listener()
    {
        ToastPrizeLine.on_prize_line_choreography_finished_event -= on_prize_line_choreography_finished_listener;
        NGUITools.SetActive(m_interaction, true);
        // Position is set again after reactivation, because the interaction was hidden when the
        // base positioning ran.
        position_interaction();
    }

    [SerializeField]
    private GameObject m_dialog;
}
