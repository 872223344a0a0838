/*
 * Defines shop products paid for with player resources rather than store purchases.
 * ProductStandard carries a serialized price. ProductStandardBoost replaces that price with an
 * ABVariables value chosen by boost type. A boost purchase charges premium currency, activates the
 * matching boost from BoostManager, and raises on_boost_purchased_event.
 */
using UnityEngine;

public abstract class ProductStandard : ProductBase
{
	#region Members
	// Structure.
	[SerializeField] private PlayerResourceChangeData m_price;
	#endregion

	#region Properties
	/// <summary>
	/// The property is virtual so subclasses can replace the serialized price with tuned values.
	/// </summary>
	public virtual PlayerResourceChangeData Price
	{
		get { return m_price; }
	}
	#endregion
}

public class ProductStandardBoost : ProductStandard
{
	#region Members
	// Structure.
	[SerializeField] private BoostType m_boost_type;

    // Cached state.
    private Boost m_boost;
	#endregion

	#region Static Delegates
    public new static System.Action<ProductStandardBoost> on_boost_purchased_event = null;
	#endregion

	#region Properties
	public override string DisplayName
	{
		// Looks the boost up on every read instead of using the cached m_boost.
		get { return MonoBehaviourSingleton<BoostManager>.Instance.get_boost(this.BoostType).DisplayName; }
	}
	
	public BoostType BoostType
	{
		get { return m_boost_type; }
	}

    /// <summary>
    /// Boosts are always priced in premium currency; a boost type missing from the switch gets a
    /// price of 0. A new object is built on every read.
    /// </summary>
    public override PlayerResourceChangeData Price
    {
        get
        {
            int amount = 0;
            switch(this.BoostType)
            {
                case global::BoostType.ResourceMultiplier: amount = ABVariables.BOOST_PRICE_RESOURCE_MULTIPLIER.Value; break;
                case global::BoostType.MagnetClaw: amount = ABVariables.BOOST_PRICE_MAGNET_CLAW.Value; break;
                case global::BoostType.FastRope: amount = ABVariables.BOOST_PRICE_FAST_ROPE.Value; break;
            }

            return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, amount);
        }
    }
	#endregion

	#region Public Methods
	public override void finalize_purchase()
    {
        // Make sure the boost has been found.
        if (m_boost == null)
        {
            m_boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(m_boost_type);
        }
        if (m_boost == null)
        {
            return;
        }

        // Remove the amount of premium currency needed for the product.
        if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(this.Price, ProductBase.get_shop_source(Price)))
        {
            return;
        }

        // Let the super class do its thing.
        base.finalize_purchase();

        // Activate the boost.
        m_boost.activate(BoostActivationType.Shop);

        // Invoke event.
        if (on_boost_purchased_event != null)
        {
            on_boost_purchased_event(this);
        }
    }
	#endregion
}
