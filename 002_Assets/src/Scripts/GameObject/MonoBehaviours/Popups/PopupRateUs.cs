using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupRateUs : PopupBase
{
	#region Private variables.

	private const string SUPPRESS_SAVE_KEY = "PopupRateUs::Suppress";

	private static readonly List<int> PLAYER_LEVELS = new List<int>(){6, 10, 14, 18};

	#endregion

	#region Events.

	public static event Action on_rate_us_clicked_event = null;

	#endregion

	#region Properties.

	public static bool Pending
	{
		get; set;
	}

	#endregion

	#region Methods.

	/// <summary>
	/// Show the popup if it is pending.
	/// </summary>
	/// <returns><c>true</c>, show_if_pending the popup if was shown, <c>false</c> otherwise.</returns>
	public static bool show_if_pending()
	{
		// Only show if we are pending, or another popup or screen is not already pending.
		if(Pending == false || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		// Don't bother showing the popup if it means nothing to the user.
		if(Statistics.TotalGrabsDepletedCount == 0 || SaveSystem.get_bool(SUPPRESS_SAVE_KEY, false) || NetworkStateManager.isConnected == false || PLAYER_LEVELS.Contains(MonoBehaviourSingleton<Player>.Instance.Level) == false)
			return false;

		// Show the popup.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupRateUs>().show();
		Pending = false;

		return true;
	}

	public void on_rate_us_click()
	{
		dismiss();
		SaveSystem.set_bool(SUPPRESS_SAVE_KEY, true);

		if(on_rate_us_clicked_event != null)
			on_rate_us_clicked_event();

		MonoBehaviourSingleton<UIManager>.Instance.open_url(MonoBehaviourSingleton<SocialManager>.Instance.MarketURL);
	}

	#endregion
}
