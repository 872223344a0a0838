/*
 * Shows a boost offer in a confirmation popup, with its price and boost widget and acceptance
 * routed to the offer. Closing the popup saves the toggle as a suppress flag, and declining
 * expires the offer.
 */
using UnityEngine;

public class PopupBoostOffer : PopupConfirmation
{
    const string SUPPRESS_ACCEPT_SAVE_KEY = "PopupBoostOffer::SuppressAccept";

    [SerializeField]
    Transform m_widget_attach;

    [SerializeField]
    UILabel m_price;

    [SerializeField]
    UIToggle m_toggle;

    BoostOffer m_offer;

    public static bool is_accept_suppressed()
    {
        return SaveSystem.get_bool(SUPPRESS_ACCEPT_SAVE_KEY);
    }

    public void show(BoostOffer offer)
    {
        m_offer = offer;
        m_price.text = m_offer.Product.Price.ChangeAmount.ToString("N0");
        // Reset each time, so a saved suppress value comes only from this showing.
        m_toggle.value = false;

        UIHelper.attach_widget(MonoBehaviourSingleton<BoostManager>.Instance.get_boost(m_offer.BoostType).WidgetID, m_widget_attach);
        show(m_offer.Product.DisplayName, StringDefinitions.DESCRIPTIONS_BOOST[m_offer.BoostType], m_offer.accept);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // Runs on every dismissal, so an unticked toggle clears earlier suppression.
        SaveSystem.set_bool(SUPPRESS_ACCEPT_SAVE_KEY, m_toggle.value);
    }

    public override void on_decline_click()
    {
        base.on_decline_click();
        m_offer.expire();
    }
}
