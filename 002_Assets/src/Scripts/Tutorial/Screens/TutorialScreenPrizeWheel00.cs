/*
 * Shows a tutorial the first time ScreenPrizeWheel appears after TutorialFreePrizeWheelSpin00 is
 * completed, and points its interaction at the spin button. At show start it copies a serialized
 * slot type into PrizeWheelLogic.ForcedSlotType. At dismiss start it calls the screen's spin
 * handler, so dismissing the tutorial spins the wheel.
 */
using UnityEngine;

public class TutorialScreenPrizeWheel00 : TutorialBase
{
    #region Static

    public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenPrizeWheel00>())
        {
            return;
        }
        ScreenBase.on_screen_show_event += on_screen_show_listener;
    }

    private static void on_screen_show_listener(ScreenBase screen)
    {
        if (screen.GetType() != typeof(ScreenPrizeWheel))
        {
            return;
        }
        // If the earlier tutorial isn't complete, the listener stays subscribed and retries on the
        // next screen show.
        if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialFreePrizeWheelSpin00>())
        {
            return;
        }
        ScreenBase.on_screen_show_event -= on_screen_show_listener;
        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenPrizeWheel00>();
    }

    #endregion

    #region Inherited

    protected override void on_show_start()
    {
        base.on_show_start();
        // Assigned at show start, so the value is already in place when on_dismiss_start triggers
        // the spin.
        MonoBehaviourSingleton<PrizeWheelLogic>.Instance.ForcedSlotType = m_forced_slot_type;
    }

    protected override void position_interaction()
    {
        m_interaction.transform.position = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>().TransformButtonSpin.position;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // The spin is triggered after the base dismissal logic has run.
        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>().on_spin_click();
    }

    #endregion

    [SerializeField]
    private PrizeWheelSlotType m_forced_slot_type;
}
