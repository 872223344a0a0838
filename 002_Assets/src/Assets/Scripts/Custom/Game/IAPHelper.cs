using UnityEngine;

/// <summary>
/// Helper that makes instantiating and calling methods from IAPManager a little easier.
/// As this is a "helper" class, some functions from `IAPManager` that aren't in the helper
/// class are passthroughs.
/// </summary>
public static class IAPHelper
{
	private static IAPManager m_iap_manager_instance = null;

    #region events
    /// <summary>
    /// Posted when the store's been initialized successfully.
    /// </summary>
    public static event System.Action on_initialized_event;

    /// <summary>
    /// Posted when a purchase request was successfully purchased.
    /// </summary>
    public static event System.Action<IAPOffer> on_purchase_successful_event;

    /// <summary>
    /// Posted when a purchase request failed/was canceled.
    /// </summary>
    public static event System.Action<string> on_purchase_failed_event;

    /// <summary>
    /// Posted when a purchase request has finished validating its state with the store backend.
    /// </summary>
    public static event System.Action<string> on_purchase_initiated_event;

    /// <summary>
    /// Posted when the active sale changes, with the previous and the new sale.
    /// </summary>
    public static event System.Action<IIAPSale, IIAPSale> on_active_sale_changed_event;
    #endregion

    public static bool PluginInitialized { get; private set; }
    public static bool IsSaleActive { get; private set; }

    /// <summary>
    /// Gets the related `IAPManager` instance. Creates one if it doesn't exist.
    /// </summary>
    private static IAPManager IAPManagerInstance
    {
        get
        {
            if (m_iap_manager_instance == null)
            {
                m_iap_manager_instance = IAPManager.Instance;
                init(m_iap_manager_instance);
            }
            return m_iap_manager_instance;
        }
    }

    /// <summary>
    /// Function that subscribes to necessary events for the implementing `IAPManager`, then
    /// finally initializes the plugin.
    /// </summary>
    /// <param name="iap_manager">The implementing `IAPManager`.</param>
    private static void init(IAPManager iap_manager)
    {
        iap_manager.on_initialized_event += on_initialized_listener;
        iap_manager.on_purchase_successful_event += on_purchase_successful_listener;
        iap_manager.on_purchase_failed_event += on_purchase_failed_listener;
        iap_manager.on_purchase_initiated_event += on_purchase_initiated_listener;
        iap_manager.on_active_sale_changed_event += on_active_sale_changed_listener;

        iap_manager.initialize(); // have to initialize here because event subscriptions happen above
    }

    /// <summary>
    /// Makes the relevant `IAPManager` activate or deactivate IAP sales.
    /// </summary>
    public static void process_sales()
    {
        IAPManagerInstance.process_sales();
    }

    /// <summary>
    /// Triggers the transaction restoration process.
    /// </summary>
    public static void restore_transactions()
    {
        IAPManagerInstance.restore_transactions();
    }

    /// <summary>
    /// Gets an `IAPOffer` with a given name from the related `IAPManager`. If one isn't found, an error
    /// is printed.
    /// 
    /// Also, `override_name` allows the collection of an offer with `offer_name` if it's enabled (i.e. being sold),
    /// or an offer with `override_name` instead.
    /// </summary>
    /// <param name="offer_name">The name of the desired offer.</param>
    /// <param name="override_name">The name of an offer which will be collected in
    /// the place of `offer_name` if `offer_name` is not enabled.</param>
    public static IAPOffer get_offer(string offer_name, string override_name = null)
    {
        IAPOffer offer = IAPManagerInstance.get_offer_by_name(offer_name);

        if (offer == null)
        {
            Debug.LogError(string.Format("No offer for {0} in IAPManagerInstance", offer_name));
            return null;
        }

        if (!offer.OfferEnabled && !string.IsNullOrEmpty(override_name))
        {
            offer = IAPManagerInstance.get_offer_by_name(override_name);
        }

        return offer;
    }

    /// <summary>
    /// Function that returns whether or not a sale with `sale_name` is replacing an offer with
    /// `offer_name`'s usual price. This function is used to see whether or not displayed prices
    /// related to `offer_name` should displayed a sale price instead of the usual price.
    /// </summary>
    /// <param name="offer_name">The name of an offer.</param>
    /// <param name="sale_name">The name of a sale that should replace `offer_`'s usual price if
    /// the sale is active.</param>
    public static bool is_on_sale(string offer_name, string sale_name)
    {
        IAPOffer offer = IAPManagerInstance.get_offer_by_name(offer_name);

        if (offer == null || offer.OfferEnabled) {
            return false;
        }

        offer = IAPManagerInstance.get_offer_by_name(sale_name);

        if (offer != null && offer.OfferEnabled) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called when the implementing `IAPManager` has initialized its plugin.
    /// </summary>
    private static void on_initialized_listener()
	{
        PluginInitialized = true;
		if (on_initialized_event != null)
		{
			on_initialized_event();
		}
	}

    /// <summary>
    /// Called when the implementing `IAPManager` has been notified by its plugin that a purchase
    /// was successful/awarded.
    /// </summary>
    private static void on_purchase_successful_listener(IAPOffer offer)
	{
		if (on_purchase_successful_event != null)
		{
			on_purchase_successful_event(offer);
		}
	}

    /// <summary>
    /// Called when the implementing `IAPManager` has been notified by its plugin that a purchase
    /// has failed/was canceled.
    /// </summary>
    private static void on_purchase_failed_listener(string reason)
	{
		if (on_purchase_failed_event != null)
		{
			on_purchase_failed_event(reason);
		}
	}

    /// <summary>
    /// Called when the implementing `IAPManager` has been notified by its plugin that a purchase
    /// request has finished validating its state with the store backend.
    /// </summary>
    private static void on_purchase_initiated_listener(string sku)
    {
        if (on_purchase_initiated_event != null)
        {
            on_purchase_initiated_event(sku);
        }
    }

    /// <summary>
    /// Called when the implementing `IAPManager` changes its active sale.
    /// 
    /// Is active when new_sale is not null.
    /// </summary>
    private static void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
    {
        IsSaleActive = (new_sale != null);

        if (on_active_sale_changed_event != null)
        {
            on_active_sale_changed_event(old_sale, new_sale);
        }
    }
}
