/// <summary>
/// Waits for a TutorialScreenPrizeLines00 to be dismissed and then asks TutorialManager to show
/// this tutorial, unless it was already completed. The listener unsubscribes before showing, so
/// each registration fires once.
/// </summary>
public class TutorialScreenPrizeLines01 : TutorialBase
{
    #region Static

    public static void register()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialScreenPrizeLines01>())
        {
            return;
        }
        on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial.GetType() != typeof(TutorialScreenPrizeLines00))
        {
            return;
        }
        on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialScreenPrizeLines01>();
    }

    #endregion
}
