/*
 * Creates itself on a persistent GameObject the first time it is used. initialize collects every
 * active IAPOffer, adds one IAPSale component for each distinct sale name the offers give, sets
 * whether each offer is enabled, and then starts the store. process_sales chooses the active sale
 * and updates the offers to match. Purchases and restores go through IAPStore; once an offer is
 * paid for, each of its consumables is added to the player's resources before the success event
 * fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The in-app purchase layer: gathers the offers of the game's products (IAPOffer), buys them through the app store
// (IAPStore), delivers the consumables of a paid offer, and keeps the one active sale among the sales the offers name.
public class IAPManager : MonoBehaviour
{
    private static IAPManager s_instance;

    private List<IAPOffer> m_offers = new List<IAPOffer>();
    private List<IIAPSale> m_sales = new List<IIAPSale>();
    private IIAPSale m_active_sale;

    public event Action on_initialized_event;
    public event Action<IAPOffer> on_purchase_successful_event;
    public event Action<string> on_purchase_failed_event;
    public event Action<string> on_purchase_initiated_event;
    public event Action<IIAPSale, IIAPSale> on_active_sale_changed_event;

    public static IAPManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("IAPManager");
                // DontDestroyOnLoad keeps the manager, its sales and its offer list alive across
                // scene loads.
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<IAPManager>();
            }
            return s_instance;
        }
    }

    public void initialize()
    {
        // FindObjectsOfType returns only active offers present at this call; offers that appear
        // later are not collected.
        m_offers.AddRange(FindObjectsOfType<IAPOffer>());
        foreach (IAPOffer offer in m_offers)
        {
            // The Find check makes sure each sale name gets only one sale component, however many
            // offers name it.
            if (!string.IsNullOrEmpty(offer.SaleName) && m_sales.Find(x => x.Name == offer.SaleName) == null)
            {
                add_sale(offer.SaleName);
            }
        }
        // Runs before the store starts. With no active sale yet, sale offers are disabled and
        // regular offers are enabled.
        refresh_offers();
        IAPStore.Initialize(on_store_initialized);
    }

    public IAPOffer get_offer_by_name(string offer_name)
    {
        return m_offers.Find(x => x.OfferName == offer_name);
    }

    // Makes the first sale that should be active the active one, keeping the current one while it should stay.
    public void process_sales()
    {
        // The current sale is kept while it still should be active; otherwise the first match in
        // the order sales were added wins. For example, if active sale A stops qualifying while B
        // and C both qualify, B becomes active.
        IIAPSale new_sale = m_active_sale != null && m_active_sale.should_activate() ? m_active_sale : m_sales.Find(x => x.should_activate());
        if (new_sale == m_active_sale)
        {
            // No change means no deactivation, no refresh of the offers and no event.
            return;
        }
        IIAPSale old_sale = m_active_sale;
        if (old_sale != null)
        {
            // The old sale is deactivated before the new one is activated, so there is never a
            // moment with both active.
            old_sale.deactivate();
        }
        m_active_sale = new_sale;
        if (new_sale != null)
        {
            new_sale.activate();
        }
        refresh_offers();
        if (on_active_sale_changed_event != null)
        {
            on_active_sale_changed_event(old_sale, new_sale);
        }
    }

    public void restore_transactions()
    {
        IAPStore.Restore(offer_names => offer_names.ForEach(x => on_purchase_paid(get_offer_by_name(x))));
    }

    public void purchase(IAPOffer offer)
    {
        // Reports that the purchase started, then gives the result; a null error means the offer
        // was paid for.
        IAPStore.Purchase(offer.OfferName, on_store_purchase_initiated, error =>
        {
            if (error == null)
            {
                on_purchase_paid(offer);
            }
            else if (on_purchase_failed_event != null)
            {
                on_purchase_failed_event(error);
            }
        });
    }

    private void add_sale(string sale_name)
    {
        // Searches every type in this assembly for the sale-name attribute and adds the first
        // match as a component. The match must derive from IAPSale for the cast to succeed.
        foreach (Type type in GetType().Assembly.GetTypes())
        {
            IAPSaleNameAttribute attribute = (IAPSaleNameAttribute)Attribute.GetCustomAttribute(type, typeof(IAPSaleNameAttribute));
            if (attribute != null && attribute.Name == sale_name)
            {
                IAPSale sale = (IAPSale)gameObject.AddComponent(type);
                sale.Name = sale_name;
                m_sales.Add(sale);
                return;
            }
        }
        // If no class is found, the error is logged and no sale is added. Offers naming that sale
        // then keep their regular offer enabled and their sale offer disabled.
        Debug.LogError("No IAPSale named " + sale_name);
    }

    private void refresh_offers()
    {
        // When no sale is active, each offer receives null as the active sale name.
        string active_sale_name = m_active_sale != null ? m_active_sale.Name : null;
        m_offers.ForEach(x => x.refresh(active_sale_name));
    }

    // Delivers the offer's consumables (named by player resource type) and tells the game.
    private void on_purchase_paid(IAPOffer offer)
    {
        foreach (KeyValuePair<string, int> consumable in offer.consumable_info)
        {
            // Enum.Parse throws unless the key exactly matches a PlayerResourceType name, so
            // consumable names must use those names.
            PlayerResourceType type = (PlayerResourceType)Enum.Parse(typeof(PlayerResourceType), consumable.Key);
            MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(type, consumable.Value, PlayerResourceSource.IAP);
        }
        if (on_purchase_successful_event != null)
        {
            on_purchase_successful_event(offer);
        }
    }

    private void on_store_initialized(bool success)
    {
        // A failed store start raises no event.
        if (success && on_initialized_event != null)
        {
            on_initialized_event();
        }
    }

    private void on_store_purchase_initiated(string offer_name)
    {
        if (on_purchase_initiated_event != null)
        {
            on_purchase_initiated_event(offer_name);
        }
    }
}
