/*
 * Shows after TutorialBoosts03 is dismissed, fills its description with the magnet claw boost's
 * IAP activation duration, and turns saving back on when dismissed.
 */
using UnityEngine;

public class TutorialBoosts04 : TutorialBase
{
	[SerializeField]
	private UILabel m_description;

	public static void register()
	{
		if (!MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts04>())
		{
			TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		Boost boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.MagnetClaw);
		// The label's own text is the format string, so its placeholder gets the duration, or 0
		// when no magnet claw boost exists.
		m_description.text = string.Format(m_description.text, (!(boost == null)) ? boost.ActivationDurationIAP : 0f);
	}

	protected override void on_dismiss_start()
	{
		Main.IsSavingEnabled = true;
		base.on_dismiss_start();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (!(tutorial.GetType() != typeof(TutorialBoosts03)))
		{
			TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts04>();
		}
	}
}
