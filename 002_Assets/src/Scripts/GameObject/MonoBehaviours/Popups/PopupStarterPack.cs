using System;
using UnityEngine;

public class PopupStarterPack : PopupBase
{
	#region Inspector Variables.

	[SerializeField] Transform m_flyoff_origin_boost 			= null;
	[SerializeField] Transform m_flyoff_origin_currency_limited = null;

	[SerializeField] WidgetProductIAP m_widget_iap 	 		= null;
	[SerializeField] UILabel 		  m_label_boosts 	 		= null;
	[SerializeField] UILabel 		  m_label_currency_limited 	= null;
	[SerializeField] GameObject       m_speech_bubble                = null;

	#endregion

	#region Private variables.

	private float m_flyoff_boost_delay = 0.0F;

	#endregion

	#region Events.

	public static Action on_popup_starter_pack_shown_from_pending_event = null;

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
		// We want to check the user's login time before letting the user open the popup
		if (!NetworkTime.IsLoginDateSet || !NetworkStateManager.isConnected)
		{
			return false;
		}
		if (!StarterPack.Instance.is_active())
		{
			Pending = false;
		}
		// Not pending, or other popup is active, or you are in a tutorial.
		if (Pending == false || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}

		// Make sure we are in the correct screen to show this popup.
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() && !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>() && !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenShop>())
		{
			return false;
		}

		// No need to offer it if the player has max currency and max boosts.
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_any_amount_maxed())
		{
			return false;
		}

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupStarterPack>().show();

		Pending = false;

		if (on_popup_starter_pack_shown_from_pending_event != null)
			on_popup_starter_pack_shown_from_pending_event();

		return true;
	}

	#endregion

	#region Base class overrides.

	protected override void on_show_start()
	{
		base.on_show_start();

		NGUITools.SetActive(m_speech_bubble, IAPHelper.PluginInitialized);

		m_widget_iap.populate(Array.Find<ProductIAPCurrencyPremium>(MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremiumPack, x => x.ProductVariant == ProductIAPCurrencyPremium.Variant.PackOne));

		// Invalid product, close the widget, shouldn't get here.
		if (m_widget_iap.Product == null)
		{
			dismiss();
			return;
		}

		GiftWithPurchase gift = null;

		if(m_widget_iap.Product.Gifts.Length > 0)
			gift = m_widget_iap.Product.Gifts[0];

		m_label_boosts.text = 				gift != null ? string.Format("{0} Boosts", gift.NumBoosts.ToString()) : string.Empty;
		m_label_currency_limited.text = 	gift != null ? StringDefinitions.build_string(PlayerResourceType.CurrencyLimited, gift.NumCurrencyLimited) : string.Empty;

		StartCoroutine(timer_coroutine());
    }

	protected override void fetch_seconds()
	{
		m_seconds = (float)StarterPack.Instance.TimeRemaining.TotalSeconds;
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		Boost.on_boost_activated_event        += on_boost_activated_listener;
		IAPHelper.on_initialized_event        += on_initialized_listener;
        Main.on_login_event                   += on_login_listener;
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
	}

	#endregion

	#region Callbacks.

	private void on_initialized_listener()
	{
		IAPHelper.on_initialized_event -= on_initialized_listener;
		NGUITools.SetActive(m_speech_bubble, true);
	}

	private void on_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		if(!gameObject.activeSelf || resource_type != PlayerResourceType.CurrencyLimited || source != PlayerResourceSource.IAP)
			return;

		MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, resource_type, delta, 0.0F, m_flyoff_origin_currency_limited);
	}

	private void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added)
	{
		// Not activating the boost from the popup shop, or this popup isn't being shown, or the bottom hud is not active.
		if(IsShowing == false || activation_type != BoostActivationType.Shop || UIManager.HUDBottom.IsShowing == false)
			return;

		// Get destination.
		Transform end = MonoBehaviourSingleton<UIManager>.Instance.is_active<HUDBottom>() ? UIManager.HUDBottom.get_flyoff_destination(boost.BoostType) : null;

		// Bezier.
		BezierPath.Options bezier_options 	 	= new BezierPath.Options() 		 	{ start = m_flyoff_origin_boost, end = end };

		// Flyoff.
		Choreography.Options choreography_options 	 = new Choreography.Options() 	 	{ show_delay = m_flyoff_boost_delay, widget_id = boost.WidgetID, bezier_options = bezier_options };
		MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffPopupBoost>(choreography_options);

		// Next delay.
		m_flyoff_boost_delay = m_flyoff_boost_delay + MonoBehaviourSingleton<FlyoffManager>.Instance.SpawnDelay;
	}

	#endregion
}
