/*
 * Holds one boost offer: its boost type, an appeal score (Utility), its shown Duration and the
 * premium-currency product used to buy it. Viewing and accepting lower the utility by their own
 * steps, never below the minimum, and the score is saved per boost type. Accepting, viewing and
 * expiring are reported through static events. Accepting raises its event only through the
 * product's purchase event.
 */
using System;
using UnityEngine;

[Serializable]
public class BoostOffer : IUtilityObject
{
    private const string OFFER_SAVE_KEY = "BoostManager::Offer";

    [SerializeField]
    private BoostType m_boost_type;

    [SerializeField]
    private float m_utility;

    [SerializeField]
    private float m_utility_min;

    /// <summary>
    /// Amounts taken off m_utility on accept and on view.
    /// </summary>
    [SerializeField]
    private float m_utility_step_accept;

    [SerializeField]
    private float m_utility_step_view;

    [SerializeField]
    private float m_duration;

    /// <summary>
    /// Set only in load, from an AB variable.
    /// </summary>
    private int m_level_requirement;

    private ProductStandardBoost m_product;

    public static event Action<BoostOffer> on_boost_offer_accepted_event;

    public static event Action<BoostOffer> on_boost_offer_expired_event;

    public static event Action<BoostOffer> on_boost_offer_viewed_event;

    float IUtilityObject.Utility
    {
        get
        {
            return this.m_utility;
        }
    }

    public float Duration { get; set; }

    public ProductStandardBoost Product
    {
        get
        {
            // The product is fetched once and cached; while the lookup returns null it is retried
            // on every access.
            if (this.m_product == null)
            {
                this.m_product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(this.m_boost_type, PlayerResourceType.CurrencyPremium);
            }
            return this.m_product;
        }
    }

    public BoostType BoostType
    {
        get
        {
            return this.m_boost_type;
        }
    }

    public int LevelRequirement
    {
        get
        {
            return this.m_level_requirement;
        }
    }

    public void accept()
    {
        // The listener is attached only for the span of finalize_purchase, so the accepted event
        // fires only if the purchase event is raised during that call.
        ProductStandardBoost.on_boost_purchased_event += new Action<ProductStandardBoost>(this.on_boost_purchased_listener);
        // With utility 1.0, step 0.3 and minimum 0.5, the first accept gives 0.7 and the second
        // gives max(0.5, 0.4) = 0.5.
        this.m_utility = Math.Max(this.m_utility_min, this.m_utility - this.m_utility_step_accept);
        this.Product.finalize_purchase();
        ProductStandardBoost.on_boost_purchased_event -= new Action<ProductStandardBoost>(this.on_boost_purchased_listener);
    }

    public void expire()
    {
        if (BoostOffer.on_boost_offer_expired_event != null)
        {
            BoostOffer.on_boost_offer_expired_event(this);
        }
    }

    public void view()
    {
        // Each view lowers the utility before listeners are told.
        this.m_utility = Math.Max(this.m_utility_min, this.m_utility - this.m_utility_step_view);
        if (BoostOffer.on_boost_offer_viewed_event != null)
        {
            BoostOffer.on_boost_offer_viewed_event(this);
        }
    }

    public void reset()
    {
        // Restarts the public Duration from the serialized m_duration.
        this.Duration = this.m_duration;
    }

    public void save()
    {
        // The key appends the enum's integer value, so a boost type with value 3 is saved under
        // "BoostManager::Offer3".
        SaveSystem.set_float("BoostManager::Offer" + (int)this.m_boost_type, this.m_utility);
    }

    public void load()
    {
        // The current utility is the default, so a missing save keeps the serialized value.
        this.m_utility = SaveSystem.get_float("BoostManager::Offer" + (int)this.m_boost_type, this.m_utility);
        this.m_level_requirement = ABVariables.BOOST_OFFER_TOAST_UNLOCK_LEVEL.Value;
    }

    private void on_boost_purchased_listener(ProductStandardBoost product)
    {
        if (BoostOffer.on_boost_offer_accepted_event != null)
        {
            BoostOffer.on_boost_offer_accepted_event(this);
        }
    }
}
