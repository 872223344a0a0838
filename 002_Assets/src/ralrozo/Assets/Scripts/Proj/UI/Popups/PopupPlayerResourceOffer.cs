/*
 * Confirmation popup offering more of a player resource after an offer or video attempt. Callers
 * set PendingOptions, which asks PopupManager to show pending popups; show_if_pending then copies
 * and clears those options and shows the popup. on_show_start picks the displays, icon, earned
 * label and flyoffs from the options, and on_dismiss_start can store a per-resource "do not
 * notify" flag that is_cancelled_suppressed reads back. Confirming sends limited currency to a
 * Tapjoy redirect and every other type to PopupWatchVideos.
 */
using System;
using UnityEngine;

public class PopupPlayerResourceOffer : PopupConfirmation
{
    public struct Options
    {
        public PlayerResourceType resource_type;
        public int amount;
        public bool success;
    }

    //save key
    const string SUPPRESS_CANCELLED_SAVE_KEY = "PopupPlayerResourceOffer::SuppressCancelled";

    public static PopupPlayerResourceOffer.Options PendingOptions
    {
        set
        {
            // Options with all default fields (zero amount, success false, default resource type)
            // count as nothing pending and do not request a show.
            s_pending_options = value;

            //find somewhere to show this popup if we can
            if (s_pending_options.Equals(new PopupPlayerResourceOffer.Options()) == false)
            {
                MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
            }
        }
    }

    static PopupPlayerResourceOffer.Options s_pending_options = new PopupPlayerResourceOffer.Options();

    [SerializeField]
    private WidgetIcon2D m_widget_icon = null;

    [SerializeField]
    private GameObject[] m_display_currency_limited = null;

    [SerializeField]
    private GameObject[] m_display_currency_premium = null;

    [SerializeField]
    private GameObject[] m_display_prize_wheel_spin = null;

    [SerializeField]
    private GameObject m_display_cancelled = null;

    [SerializeField]
    private GameObject m_display_success = null;

    [SerializeField]
    private Transform m_flyoff_origin = null;

    [SerializeField]
    private UILabel m_label_earned = null;

    [SerializeField]
    private UIToggle m_toggle = null;

    private Options m_options = new Options();

    public static bool is_cancelled_suppressed(PlayerResourceType resource_type)
    {
        // The key is the constant followed by the enum name, e.g.
        // "PopupPlayerResourceOffer::SuppressCancelledCurrencyPremium"; unsaved types read as
        // false.
        return SaveSystem.get_bool(SUPPRESS_CANCELLED_SAVE_KEY + resource_type, false);
    }

    public static bool show_if_pending()
    {

        if (s_pending_options.Equals(new PopupPlayerResourceOffer.Options()) ||
            MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
            MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
        {
            return false;
        }

        // The fields are copied into a new Options before the static value is reset below.
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPlayerResourceOffer>().show(new Options
        {
            resource_type = s_pending_options.resource_type,
            amount = s_pending_options.amount,
            success = s_pending_options.success,
        });

        //clear out consumed pending values
        s_pending_options = new PopupPlayerResourceOffer.Options();

        return true;
    }

    public override void on_confirm_click()
    {
        base.on_confirm_click();

        if (m_options.resource_type == PlayerResourceType.CurrencyLimited)
        {
            //show free offers
            MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited);
        }
        else //premium
        {
            //show the watch video screen on this popup
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupWatchVideos>().show();
        }
    }

    public void show(Options options)
    {
        // Options are stored first because build_title, build_message and on_show_start read
        // m_options.
        m_options = options;
        show(build_title(), build_message());
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        NGUITools.SetActive(m_display_currency_limited, (m_options.resource_type == PlayerResourceType.CurrencyLimited));
        NGUITools.SetActive(m_display_currency_premium, (m_options.resource_type == PlayerResourceType.CurrencyPremium));
        NGUITools.SetActive(m_display_prize_wheel_spin, (m_options.resource_type == PlayerResourceType.PrizeWheelSpin));
        NGUITools.SetActive(m_display_cancelled, (m_options.success == false));
        NGUITools.SetActive(m_display_success, m_options.success);

        //change the icon on the popup to match the currency type
        m_widget_icon.change_sprite(UIManager.PLAYER_RESOURCE_SPRITE_NAMES[(m_options.resource_type == PlayerResourceType.PrizeWheelSpin) ? PlayerResourceType.CurrencyPremium : m_options.resource_type]);

        //if we didn't succeed then set the toggle to unchecked
        if (m_options.success == false)
        {
            //uncheck the toggle
            m_toggle.value = false;
            // A failed attempt stops here, so no earned label or flyoffs are set and input is not
            // disabled.
            return;
        }

        //set label to earned amounts
        if (m_options.amount > 0)
        {
            // An amount of 1 gives "You earned a {0}!"; 2 or more gives "You earned {0}!".
            string current_string = (m_options.amount > 1) ? "You earned {0}!" : "You earned a {0}!";
            m_label_earned.text = string.Format(current_string, StringDefinitions.build_string(m_options.resource_type, m_options.amount));
        }
        else
        {
            m_label_earned.text = String.Empty;
        }

        disable_input(this);
        //queue up the value change flyoffs and re-enable input once they have finished.
        int flyoff_style = (m_options.resource_type == PlayerResourceType.CurrencyLimited) ? 0 : 1;
        float flyoff_length = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, m_options.resource_type, m_options.amount, 0.0f, m_flyoff_origin, flyoff_style);
        enable_input(this, flyoff_length);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        //if we hid the popup by clicking the "do not notify me" toggle...
        if (m_toggle.value == true)
        {
            //..save that value out per premium resource type
            SaveSystem.set_bool(SUPPRESS_CANCELLED_SAVE_KEY + m_options.resource_type, m_toggle.value);
        }
    }

    private string build_title()
    {
        // Every type except CurrencyLimited, PrizeWheelSpin included, is titled with "Gems".
        String currency_name = (m_options.resource_type == PlayerResourceType.CurrencyLimited) ? "Coins" : "Gems";
        return string.Format("Want more {0}?", currency_name);
    }

    private string build_message()
    {

        // PrizeWheelSpin always gets the watch-more message, whatever success is.
        if (m_options.resource_type == PlayerResourceType.PrizeWheelSpin)
        {
            return string.Format("Watch more videos and earn more {0}!", "Gems");
        }
        else if (m_options.resource_type == PlayerResourceType.CurrencyLimited)
        {
            return (m_options.success == true) ? "Complete more offers to earn more!" : "Completed offers may take some time to process.";
        }
        return (m_options.success == true) ? string.Format("Watch more videos and earn more {0}!", "Gems") : string.Format("You must finish watching the video to earn {0}.", "Gems");
    }
}
