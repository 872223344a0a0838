/*
 * Shows an information or "not enough" popup for one player resource and sends the player onward
 * from it. show stores the resource type and shortfall flag, builds the title and message,
 * switches on the matching display objects and button layout, then hands title and message to the
 * base show. Confirming dismisses every popup first, then opens a free-currency path or the shop,
 * depending on which button was clicked. Declining raises a static event carrying the stored type
 * and flag. The stored fields are read by these later callbacks, so show must run before either
 * button is handled.
 */
using System;
using UnityEngine;

public class PopupPlayerResourceInfo : PopupConfirmation
{
    /// <summary>
    /// Raised from on_decline_click, and only when a handler is subscribed, with the resource type
    /// and shortfall flag from the last show call.
    /// </summary>
    public static event Action<PlayerResourceType, bool> on_popup_player_resource_info_confirmation_declined_event;

    [SerializeField] private GameObject m_display_currency_limited = null;
    [SerializeField] private GameObject m_display_currency_premium = null;
    [SerializeField] private GameObject m_display_currency_primary = null;
    [SerializeField] private GameObject m_display_prize_wheel_spin = null;
    [SerializeField] private GameObject m_display_xp = null;
    [SerializeField] private GameObject[] m_display_single_button = null;
    [SerializeField] private GameObject[] m_display_two_buttons = null;
    [SerializeField] private UIButton[] m_buttons_free = null;

    /// <summary>
    /// Set by show and read later by build_title, build_message, the decline event and both dismiss
    /// callbacks.
    /// </summary>
    private PlayerResourceType m_resource_type;
    private bool m_not_enough;

    public override void on_decline_click()
    {
        base.on_decline_click();

        if (on_popup_player_resource_info_confirmation_declined_event != null)
        {
            on_popup_player_resource_info_confirmation_declined_event(m_resource_type, m_not_enough);
        }
    }

    public void show(PlayerResourceType resource_type, bool not_enough = false)
    {
        m_resource_type = resource_type;

        m_not_enough = not_enough;

        if (m_not_enough)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.GrabButtonInsufficient);
        }

        string message = build_message();
        string title = build_title();

        // Only limited and premium currency get the two-button layout; every other type gets the
        // single-button layout.
        bool is_currency = (m_resource_type == PlayerResourceType.CurrencyLimited || m_resource_type == PlayerResourceType.CurrencyPremium);

        NGUITools.SetActive(m_display_single_button, !is_currency);
        NGUITools.SetActive(m_display_two_buttons, is_currency);
        // Each per-resource display is active only when its type matches, so a type without a
        // display here shows none of them.
        NGUITools.SetActive(m_display_currency_limited, m_resource_type == PlayerResourceType.CurrencyLimited);
        NGUITools.SetActive(m_display_currency_primary, m_resource_type == PlayerResourceType.CurrencyPrimary);
        NGUITools.SetActive(m_display_currency_premium, m_resource_type == PlayerResourceType.CurrencyPremium);
        NGUITools.SetActive(m_display_prize_wheel_spin, m_resource_type == PlayerResourceType.PrizeWheelSpin);
        NGUITools.SetActive(m_display_xp, m_resource_type == PlayerResourceType.XP);

        show(title, message);
    }

    public override void on_confirm_click()
    {
        base.on_confirm_click();

        // UIButton.current is the button raising this click; if it is one of m_buttons_free the
        // free path runs, otherwise the shop path, and either runs only once dismiss_all
        // completes.
        if (Array.Find(m_buttons_free, x => x == UIButton.current) != null)
        {
            MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all(on_dismiss_all_popups_complete_free);
        }
        else
        {
            MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all(on_dismiss_all_popups_complete_shop);
        }
    }

    private string build_title()
    {
        string currency_name = StringDefinitions.build_plurality(m_resource_type, int.MaxValue);

        // For example, with m_not_enough true the title is "Not Enough " plus the name plus "!",
        // otherwise just the name.
        return (m_not_enough == true) ? string.Format("Not Enough {0}!", currency_name) : currency_name;
    }

    private string build_message()
    {
        switch (m_resource_type)
        {
            case PlayerResourceType.CurrencyLimited:
                bool is_machine = MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>();

                // The cost text reads MachineManager.CurrentMachine, so it is built only once the
                // world is set up; otherwise this falls back to the generic description, with
                // is_machine telling whether the machines screen is active.
                if (m_not_enough == true && Main.IsWorldSetup)
                {
                    return string.Format("You don't have enough Coins.\n\n" + "This machine costs {0} each grab.\n\n" + "Wait or buy some more!",
                        StringDefinitions.build_string(PlayerResourceType.CurrencyLimited, MachineManager.CurrentMachine.GrabAttemptCost.ChangeAmount));
                }

                return StringDefinitions.build_description(m_resource_type, is_machine);
            case PlayerResourceType.CurrencyPrimary:
                if (m_not_enough == true)
                {
                    return "You don't have enough Tickets.\n\n" + "Collect more capsules or sell some Prizes.";
                }

                return StringDefinitions.build_description(m_resource_type, false);
            case PlayerResourceType.CurrencyPremium:
                if (m_not_enough == true)
                {
                    return "You don't have enough Gems.\n\n" + "Buy some more!";
                }

                return StringDefinitions.build_description(m_resource_type, false);
            case PlayerResourceType.XP:
            case PlayerResourceType.PrizeWheelSpin:
                return StringDefinitions.build_description(m_resource_type, false);
        }

        // Resource types not handled by the switch get an empty message.
        return string.Empty;
    }

    /// <summary>
    /// Only premium and limited currency have a free path; for other types nothing opens after the
    /// popups are dismissed.
    /// </summary>
    private void on_dismiss_all_popups_complete_free()
    {
        if (m_resource_type == PlayerResourceType.CurrencyPremium)
        {
            //show free video ads
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupWatchVideos>().show();
        }
        else if (m_resource_type == PlayerResourceType.CurrencyLimited)
        {
            //show free offers
            MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited);
        }
    }

    /// <summary>
    /// Runs after every popup is dismissed and opens the shop on the stored resource type.
    /// </summary>
    private void on_dismiss_all_popups_complete_shop()
    {
        //show the shop
        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(m_resource_type);
    }
}
