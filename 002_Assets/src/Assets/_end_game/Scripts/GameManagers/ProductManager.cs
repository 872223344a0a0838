/*
 * Holds the shop's four product collections, gathered from child components, and answers queries
 * about them: lookups by variant or boost type, purchase counts, the last product bought, and
 * dollar prices per unit of currency. on_setup must run first. It fills the arrays, sets each
 * product up, sorts each array by weight, sets up the starter pack, and subscribes to the sale
 * start, sale end and purchase events. Every getter, load and save reads those arrays afterwards.
 * Two saved counters, NumSalesIgnored and UtilizedLastSale, are updated only by the listeners, and
 * sale code reads them to see how the player reacts to premium currency sales.
 */
using System;
using System.Linq;
using UnityEngine;
using I2.Loc;

public class ProductManager : MonoBehaviourSingleton<ProductManager>
{
	#region Constants
	/// <summary>
	/// These are the save keys for the two sale statistics; changing either string leaves values
	/// already saved under the old key unread.
	/// </summary>
	private const string NUM_SALES_IGNORED_SAVE_KEY							= "ProductManager::NumSalesIgnored";
	private const string UTILIZED_LAST_SALE_SAVE_KEY					    = "ProductManager::UtilizedLastSale";
	#endregion

	#region Members
	// Collections of products.
	private ProductStandardBoost[] m_products_standard_boost;
	private ProductStandardCurrencyLimited[] m_products_standard_currency_limited;
	private ProductIAPCurrencyLimited[] m_products_iap_currency_limited;
	private ProductIAPCurrencyPremium[] m_products_iap_currency_premium;
	#endregion

	#region Properties

	#region Gameplay Properties
    // Sale-related statistics.
    public int NumSalesIgnored
    {
        // Each read and write goes straight through SaveSystem, so the count survives restarts and
        // there is no cached copy to keep in sync.
        get { return SaveSystem.get_int(NUM_SALES_IGNORED_SAVE_KEY); }
        private set { SaveSystem.set_int(NUM_SALES_IGNORED_SAVE_KEY, value); }
    }

    /// <summary>
    /// Set true when a premium currency product is bought while a sale is active, and cleared when
    /// the next sale starts.
    /// </summary>
    public bool UtilizedLastSale
    {
        get { return SaveSystem.get_bool(UTILIZED_LAST_SALE_SAVE_KEY); }
        private set { SaveSystem.set_bool(UTILIZED_LAST_SALE_SAVE_KEY, value); }
    }
	#endregion

	#region Product Getters
	public ProductStandardBoost[] ProductsStandardBoost
	{
		get { return m_products_standard_boost; }
	}

	public ProductStandardCurrencyLimited[] ProductsStandardCurrencyLimited
	{
		get { return m_products_standard_currency_limited; }
	}

	public ProductIAPCurrencyLimited[] ProductsIAPCurrencyLimited
	{
		get { return m_products_iap_currency_limited; }
	}
	
	public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremium
	{
		// Splits the premium products by enum order: variants declared before PackOne are plain
		// currency products, while PackOne and every later variant are packs. Each call allocates
		// a new filtered array that keeps the weight order set in on_setup.
		get { return Array.FindAll(m_products_iap_currency_premium, x => x.ProductVariant < ProductIAPCurrencyPremium.Variant.PackOne); }
	}
	
	public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremiumPack
	{
		get { return Array.FindAll(m_products_iap_currency_premium, x => x.ProductVariant >= ProductIAPCurrencyPremium.Variant.PackOne); }
	}

    public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremiumOnSale
    {
        // Filters on each product's own IsOnSale flag, independent of the plain/pack split above.
        get { return Array.FindAll(m_products_iap_currency_premium, x => x.IsOnSale); }
    }
	#endregion
	
	public bool HasPurchasedProductIAP
	{
		get
		{
			// Only the two IAP collections are checked, so purchases of standard products bought
			// with in-game resources don't count here.
			if (Array.Find(m_products_iap_currency_limited, x => x.NumPurchases > 0) != null)
			{
				return true;
			}
			else if (Array.Find(m_products_iap_currency_premium, x => x.NumPurchases > 0) != null)
			{
				return true;
			}
			
			return false;
		}
	}
	#endregion

	#region Setup Methods
	/// <summary>
	/// Products on inactive children are skipped, because GetComponentsInChildren is called without
	/// includeInactive.
	/// </summary>
	public void on_setup()
	{
		// Store references to all products.
		m_products_standard_boost = GetComponentsInChildren<ProductStandardBoost>();
		m_products_standard_currency_limited = GetComponentsInChildren<ProductStandardCurrencyLimited>();
		m_products_iap_currency_limited = GetComponentsInChildren<ProductIAPCurrencyLimited>();
		m_products_iap_currency_premium = GetComponentsInChildren<ProductIAPCurrencyPremium>();
		
		// Setup all products.
		Array.ForEach(m_products_standard_boost, x => x.on_setup());
		Array.ForEach(m_products_standard_currency_limited, x => x.on_setup());
		Array.ForEach(m_products_iap_currency_limited, x => x.on_setup());
		Array.ForEach(m_products_iap_currency_premium, x => x.on_setup());
		
		// Sort the products by weight.
		SortingHelper.sort(m_products_standard_boost, SortType.Weight);
		SortingHelper.sort(m_products_standard_currency_limited, SortType.Weight);
		SortingHelper.sort(m_products_iap_currency_limited, SortType.Weight);
		SortingHelper.sort(m_products_iap_currency_premium, SortType.Weight);

        StarterPack.Instance.on_setup();

        // Listen for certain events.
        SaleCurrencyPremiumBase.on_currency_premium_sale_started_event += this.on_currency_premium_sale_started_listener;
        SaleCurrencyPremiumBase.on_currency_premium_sale_ended_event += this.on_currency_premium_sale_ended_listener;
        ProductBase.on_purchased_event += this.on_product_purchased_listener;
	}

    /// <summary>
    /// Sums NumPurchases across the collection whose element type equals T exactly. Any other T,
    /// including a subclass, leaves products null and returns 0.
    /// </summary>
    public int num_purchases<T>() where T : ProductBase
	{
		int num_purchases = 0;
		ProductBase[] products = null;
		
		if (typeof(T) == typeof(ProductStandardBoost))
		{
			products = m_products_standard_boost;
		}
		else if (typeof(T) == typeof(ProductStandardCurrencyLimited))
		{
			products = m_products_standard_currency_limited;
		}
		else if (typeof(T) == typeof(ProductIAPCurrencyLimited))
		{
			products = m_products_iap_currency_limited;
		}
		else if (typeof(T) == typeof(ProductIAPCurrencyPremium))
		{
			products = m_products_iap_currency_premium;
		}
		
		if (products != null)
		{
			foreach (ProductBase product in products)
			{
				num_purchases += product.NumPurchases;
			}
		}
		
		return num_purchases;
	}
	#endregion

	#region Product Getter Methods
	/// <summary>
	/// Each get_product overload returns the first match in weight order, or null when nothing
	/// matches.
	/// </summary>
	public ProductStandardCurrencyLimited get_product(ProductStandardCurrencyLimited.Variant variant)
	{
		return Array.Find(m_products_standard_currency_limited, x => x.ProductVariant == variant);
	}
	
	/// <summary>
	/// Matches on both boost type and price resource type. ProductStandardBoost.Price always
	/// reports premium currency, so any other resource type finds nothing.
	/// </summary>
	public ProductStandardBoost get_product(BoostType type, PlayerResourceType resource_type)
	{
		return Array.Find(m_products_standard_boost, x => x.BoostType == type && x.Price.ResourceType == resource_type);
	}

    public ProductIAPCurrencyLimited get_product(ProductIAPCurrencyLimited.Variant variant)
	{
		return Array.Find(m_products_iap_currency_limited, x => x.ProductVariant == variant);
	}
	
	public ProductIAPCurrencyPremium get_product(ProductIAPCurrencyPremium.Variant variant)
	{
		return Array.Find(m_products_iap_currency_premium, x => x.ProductVariant == variant);
	}

	/// <summary>
	/// Maps variants One to Six onto their ABVariables multipliers. Invalid, or any unlisted value,
	/// yields 1 and leaves the amount unscaled.
	/// </summary>
	public float get_limited_currency_amount_multiplier(ProductStandardCurrencyLimited.Variant variant)
	{
		switch (variant)
		{
		case ProductStandardCurrencyLimited.Variant.One: return ABVariables.CURRENCY_LIMITED_VARIANT_1_AMOUNT_MULTIPLIER.Value;
		case ProductStandardCurrencyLimited.Variant.Two: return ABVariables.CURRENCY_LIMITED_VARIANT_2_AMOUNT_MULTIPLIER.Value;
		case ProductStandardCurrencyLimited.Variant.Three: return ABVariables.CURRENCY_LIMITED_VARIANT_3_AMOUNT_MULTIPLIER.Value;
		case ProductStandardCurrencyLimited.Variant.Four: return ABVariables.CURRENCY_LIMITED_VARIANT_4_AMOUNT_MULTIPLIER.Value;
		case ProductStandardCurrencyLimited.Variant.Five: return ABVariables.CURRENCY_LIMITED_VARIANT_5_AMOUNT_MULTIPLIER.Value;
		case ProductStandardCurrencyLimited.Variant.Six: return ABVariables.CURRENCY_LIMITED_VARIANT_6_AMOUNT_MULTIPLIER.Value;
		default: return 1.0f;
		}
	}
	
	/// <summary>
	/// Standard and IAP variants share the same six multiplier values, so tuning one multiplier
	/// changes both product kinds.
	/// </summary>
	public float get_limited_currency_amount_multiplier(ProductIAPCurrencyLimited.Variant variant)
	{
		switch (variant)
		{
		case ProductIAPCurrencyLimited.Variant.One: return ABVariables.CURRENCY_LIMITED_VARIANT_1_AMOUNT_MULTIPLIER.Value;
		case ProductIAPCurrencyLimited.Variant.Two: return ABVariables.CURRENCY_LIMITED_VARIANT_2_AMOUNT_MULTIPLIER.Value;
		case ProductIAPCurrencyLimited.Variant.Three: return ABVariables.CURRENCY_LIMITED_VARIANT_3_AMOUNT_MULTIPLIER.Value;
		case ProductIAPCurrencyLimited.Variant.Four: return ABVariables.CURRENCY_LIMITED_VARIANT_4_AMOUNT_MULTIPLIER.Value;
		case ProductIAPCurrencyLimited.Variant.Five: return ABVariables.CURRENCY_LIMITED_VARIANT_5_AMOUNT_MULTIPLIER.Value;
		case ProductIAPCurrencyLimited.Variant.Six: return ABVariables.CURRENCY_LIMITED_VARIANT_6_AMOUNT_MULTIPLIER.Value;
		default: return 1.0f;
		}
	}
    #endregion

    #region Price Determination Methods
    // Calculates the cost per unit of currency for a given player resource.
    public float calculate_price_per_currency(PlayerResourceType player_resource_type)
    {
        // Resource types other than the two currencies have no dollar rate and return 0.
        if (player_resource_type == PlayerResourceType.CurrencyLimited)
        {
            return calculate_price_per_currency_limited();
        }
        else if (player_resource_type == PlayerResourceType.CurrencyPremium)
        {
            return calculate_price_per_currency_premium();
        }

        return 0.0f;
    }

    // Calculates the dollar cost per unit of limited currency.
    public float calculate_price_per_currency_limited()
    {
        // When the IAP limited product is available, its store price gives the rate directly;
        // otherwise the rate is derived through premium currency.
        if(ABVariables.IAP_CURRENCY_LIMITED_AVAILABILITY.Value)
        {
            // Calculate price per unit of limited currency from its IAP product.
            ProductIAPCurrencyLimited limited_iap_product_1 = get_product(ProductIAPCurrencyLimited.Variant.One);
            return calculate_price_per_product_iap(limited_iap_product_1);
        }
        else
        {
            // Calculate price of currency using premium currency and the cost per unit of premium currency.
            ProductStandardCurrencyLimited limited_product_1 = get_product(ProductStandardCurrencyLimited.Variant.One);
            if (limited_product_1 == null || limited_product_1.Amount == 0)
            {
                return 0.0f;
            }
            else
            {
                // For example, a price amount of 20, an Amount of 1000 and a premium rate of 0.01
                // give 20 / 1000 * 0.01 = 0.0002 dollars per unit.
                return (float)limited_product_1.Price.ChangeAmount / (float)limited_product_1.Amount * calculate_price_per_currency_premium();
            }
        }
    }

    // Calculates the dollar cost per unit of premium currency.
    public float calculate_price_per_currency_premium()
    {
        // Only variant One sets the rate; prices of the other premium products have no effect on
        // it.
        ProductIAPCurrencyPremium product = get_product(ProductIAPCurrencyPremium.Variant.One);
        return calculate_price_per_product_iap(product);
    }
	#endregion

    #region Miscellaneous Methods
    // Gets the product with the latest purchase date.
    public T get_last_product_purchased<T>() where T : ProductBase
    {
        // Look for purchased product with the latest purchased date.
        T[] products = get_products<T>();
        T last_product_purchased = null;
        foreach (T product in products)
        {
            // The strict greater-than keeps the earlier product in weight order when dates are
            // equal.
            if (last_product_purchased == null || product.LastPurchaseDate > last_product_purchased.LastPurchaseDate)
            {
                last_product_purchased = product;
            }
        }

        // Return if the last purchased product was never purchased.
        if (last_product_purchased.LastPurchaseDate == default(DateTime))
        {
            return null;
        }
        else
        {
            return last_product_purchased;
        }
    }
    #endregion

    #region Misc Private Methods
    // Calculates the dollar price per unit of currency in an IAP product.
    private float calculate_price_per_product_iap(ProductIAP product)
	{
		// A zero amount returns 0 instead of dividing by zero.
		if (product == null || product.Amount == 0)
		{
			return 0.0f;
		}
		else if (Application.isEditor)
		{
			// In the editor, a fixed 1.99 is divided by the amount: for example, 1.99 / 100 =
			// 0.0199.
			return 1.99f / (float)product.Amount;
		}
		else
		{
			float price = 0.0f;
			// DisplayPrice is parsed with the current culture. A string that isn't a plain number,
			// such as one carrying a currency symbol, fails to parse and gives 0.
			if (!float.TryParse(product.DisplayPrice, out price))
			{
				return 0.0f;
			}
			return price / (float)product.Amount;
		}
	}

    // Grabs required products array.
    private T[] get_products<T>() where T : ProductBase
    {
        // Uses the same exact type match as num_purchases; an unknown T returns null.
        if (typeof(T) == typeof(ProductStandardBoost))
        {
            return m_products_standard_boost as T[];
        }
        else if (typeof(T) == typeof(ProductStandardCurrencyLimited))
        {
            return m_products_standard_currency_limited as T[];
        }
        else if (typeof(T) == typeof(ProductIAPCurrencyLimited))
        {
            return m_products_iap_currency_limited as T[];
        }
        else if (typeof(T) == typeof(ProductIAPCurrencyPremium))
        {
            return m_products_iap_currency_premium as T[];
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region Listeners
    // Resets the sale-related statistics when sales are active.
    private void on_currency_premium_sale_started_listener()
    {
        // Clearing the flag at each sale start lets the end-of-sale listener tell whether this
        // particular sale led to a purchase.
        UtilizedLastSale = false;
    }

    // Updates the sale-related statistics when sales end.
    private void on_currency_premium_sale_ended_listener()
    {
        // For example, three sales that end without a purchase raise the count to 3, and one that
        // ends after a purchase resets it to 0.
        if (!UtilizedLastSale)
        {
            ++NumSalesIgnored;
        }
        else
        {
            NumSalesIgnored = 0;
        }
    }

    // Detects when a product is purchased.
    public void on_product_purchased_listener(ProductBase product)
    {
        // Init sale statistics if the product is a premium currency product and IAP sales are active.
        if (IAPHelper.IsSaleActive && product is ProductIAPCurrencyPremium)
        {
            NumSalesIgnored = 0;
            UtilizedLastSale = true;
        }
    }
	#endregion
	
    #region Loading & Saving Methods
	public void load()
	{
		// Delegates to each product and relies on on_setup having already filled all four arrays.
		Array.ForEach(m_products_standard_boost, x => x.load());
		Array.ForEach(m_products_standard_currency_limited, x => x.load());
		Array.ForEach(m_products_iap_currency_limited, x => x.load());
		Array.ForEach(m_products_iap_currency_premium, x => x.load());
	}
	
	public void save()
	{
		Array.ForEach(m_products_standard_boost, x => x.save());
		Array.ForEach(m_products_standard_currency_limited, x => x.save());
		Array.ForEach(m_products_iap_currency_limited, x => x.save());
		Array.ForEach(m_products_iap_currency_premium, x => x.save());
	}
	#endregion
	
	#region Unity Logic
	// Awake is called when the script instance is being loaded.
	protected void Awake()
	{
		// Registers this instance as soon as the object loads, so
		// MonoBehaviourSingleton<ProductManager>.Instance resolves for other scripts.
		MonoBehaviourSingleton<ProductManager>.Instance = this;
	}
	#endregion
}
