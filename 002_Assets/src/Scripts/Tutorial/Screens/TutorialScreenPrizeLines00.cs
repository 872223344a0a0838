/*
 * Shows the prize-lines screen tutorial after a prize line has been completed and
 * TutorialToastPrizeLine02 is done, unless this tutorial was already completed. register
 * subscribes two static listeners. The completion listener remembers the latest completed line.
 * The screen-show listener waits for ScreenPrizeLines to appear, then unsubscribes both listeners
 * and asks TutorialManager to show this tutorial, which points at the screen's bonus info and
 * fills its text and level from the remembered line.
 */
using UnityEngine;

public class TutorialScreenPrizeLines00 : TutorialBase
{
    #region Static

    /// <summary>
    /// Overwritten on every completion event. set_interaction_active reads it and expects it to be
    /// set before the tutorial shows.
    /// </summary>
    private static PrizeLine s_complete_prize_line = null;

    public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenPrizeLines00>())
        {
            return;
        }
        ScreenBase.on_screen_show_event += on_screen_show_listener;
        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
    }

    private static void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
    {
        s_complete_prize_line = prize_line;
    }

    private static void on_screen_show_listener(ScreenBase screen)
    {
        if (screen.GetType() != typeof(ScreenPrizeLines))
        {
            return;
        }
        // Both conditions must hold, otherwise the listener stays subscribed and waits for the
        // next screen show.
        if (s_complete_prize_line == null || !MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialToastPrizeLine02>())
        {
            return;
        }
        // Removing both listeners first stops later screen shows from requesting this tutorial
        // again.
        ScreenBase.on_screen_show_event -= on_screen_show_listener;
        PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenPrizeLines00>();
    }

    #endregion

    #region Inherited

    protected override void position_interaction()
    {
        m_interaction.transform.position = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeLines>().TransformBonusInfo.position;
    }

    protected override void set_interaction_active()
    {
        base.set_interaction_active();
        // The description and the level widget both come from the stored line, so they match the
        // prize line that triggered the tutorial.
        m_description.text = StringDefinitions.build_description(s_complete_prize_line.BonusType, false);
        m_widget_bonus_level.set_level(s_complete_prize_line.Level);
    }

    #endregion

    [SerializeField]
    private WidgetBonusLevel m_widget_bonus_level;

    [SerializeField]
    private UILabel m_description;
}
