/*
 * Sends the player through the popup manager to an external offer wall, and when that redirect
 * reports earned points back, credits them as limited currency and plays a flyoff from this
 * widget.
 */
using UnityEngine;

public class WidgetOfferWall : UIBase
{
    public void on_free_currency_limited_click()
    {
        MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited);
    }

	
	public override bool on_web_redirect_complete(int points = 0)
    {
        // Zero or negative points, including the default, grant nothing and return false; only a
        // positive amount is credited and returns true.
        if (points > 0)
        {
            MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyLimited, points, PlayerResourceSource.AdOfferWall);
            MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyLimited>(points, 0f, transform, true);
            return true;
        }
        return false;
    }
}
