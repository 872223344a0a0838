/*
 * Shows a tutorial when a PopupPrizeWheel is dismissed, provided TutorialScreenPrizeWheel00 was
 * completed, and points its interaction at the top HUD's back control. While it is showing, an
 * instance listener watches for popups being shown. It dismisses the tutorial as soon as another
 * PopupPrizeWheel appears. That listener is added at show start and removed at dismiss start, so
 * it is active only while the tutorial is visible.
 */
using UnityEngine;

public class TutorialScreenPrizeWheel01 : TutorialBase
{
    #region Static

    public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenPrizeWheel01>())
        {
            return;
        }
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
    }

    private static void on_popup_dismiss_listener(PopupBase popup)
    {
        if (popup.GetType() != typeof(PopupPrizeWheel))
        {
            return;
        }
        // Other popup dismissals, or this one before the earlier tutorial is done, leave the
        // static listener in place.
        if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenPrizeWheel00>())
        {
            return;
        }
        PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenPrizeWheel01>();
    }

    #endregion

    #region Inherited

    protected override void on_show_start()
    {
        base.on_show_start();
        PopupBase.on_popup_show_event += on_popup_show_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // Removing the listener here keeps a later PopupPrizeWheel from calling dismiss on an
        // already dismissed tutorial.
        PopupBase.on_popup_show_event -= on_popup_show_listener;
    }

    protected override void position_interaction()
    {
        m_interaction.transform.position = UIManager.HUDTop.TransformBack.position;
    }

    #endregion

    #region Callbacks

    private void on_popup_show_listener(PopupBase popup)
    {
        if (popup.GetType() == typeof(PopupPrizeWheel))
        {
            // Any other popup type is ignored and the tutorial stays up.
            dismiss();
        }
    }

    #endregion
}
