/*
 * Decides when to show the Tapjoy sale popup and sends the player to the offerwall when it is
 * tapped. check_status sets the static Pending flag once the player's level reaches the unlock
 * level, the sale is active and the cooldown since the last saved display time has passed.
 * show_if_pending later shows the popup when no other popup, tutorial or blocking screen is up.
 * Dismissing saves the current time, which restarts the cooldown.
 */
using System;
using System.Collections.Generic;

public class PopupTapjoy : PopupBase
{
	private const string TAPJOY_SALE_POPUP_SAVE_KEY = "PopupTapjoySale::LastDisplayTime";

	public static bool Pending
	{
		get;
		set;
	}

	public static event Action<PopupBase> on_tapjoy_clicked_event;

	public static void check_status()
	{
		if (MonoBehaviourSingleton<Player>.Instance.Level >= ABVariables.INTERSTITIALS_UNLOCK_LEVEL.Value && MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale))
		{
			TimeSpan timeSpan = DateTime.Now.Subtract(SaveSystem.get_date("PopupTapjoySale::LastDisplayTime", default(DateTime)));
			if (timeSpan.TotalSeconds >= ABVariables.TAPJOY_SALE_POPUP_COOLDOWN.Value)
			{
				Pending = true;
			}
		}
	}

	public static bool show_if_pending()
	{
		if (Pending && !MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() && !MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			// Any active screen other than machines or shop blocks the popup, and Pending stays
			// set for a later try.
			if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() && !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>() && !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenShop>())
			{
				return false;
			}
			MonoBehaviourSingleton<PopupManager>.Instance.@get<PopupTapjoy>().show();
			Pending = false;
			return true;
		}
		return false;
	}

	public void on_tapjoy_click()
	{
		dismiss();
        GameHelperPC2.LastClickedBeforeOfferwall = TapjoyEntrySource.TapjoySalePopup;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["Source"] = "TapjoySalePopup";
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited, parameters);
		// Listeners are told only after the redirect has been requested.
		if (PopupTapjoy.on_tapjoy_clicked_event != null)
		{
			PopupTapjoy.on_tapjoy_clicked_event(this);
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		SaveSystem.set_date("PopupTapjoySale::LastDisplayTime", DateTime.Now);
	}
}
