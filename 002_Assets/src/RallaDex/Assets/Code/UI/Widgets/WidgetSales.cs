/*
 * Remembers a currency type and opens the shop for it on click; init ignores other types, keeping
 * the previous value.
 */
using UnityEngine;

public class WidgetSales : MonoBehaviour
{
    PlayerResourceType m_active_type;

    public void init(PlayerResourceType type)
    {
        if (type != PlayerResourceType.CurrencyPrimary && type != PlayerResourceType.CurrencyLimited && type != PlayerResourceType.CurrencyPremium)
            return;

        m_active_type = type;
    }

    public void on_button_click()
    {
        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(m_active_type);
    }
}
