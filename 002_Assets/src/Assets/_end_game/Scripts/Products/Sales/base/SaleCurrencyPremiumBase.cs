/*
 * Runs a timed premium currency sale whose remaining time and next trigger point are both kept in
 * SaveSystem. A sale starts when the player holds no more than a set amount of premium currency
 * and has made enough grab attempts. Once started it lasts 30 minutes, counted down by a coroutine
 * that saves the remaining time every second, so an interrupted sale resumes after a restart.
 * Start and end raise static events, which ProductManager uses for its sale statistics. The end of
 * a sale computes the next grab threshold from purchase history, ignored sales and a random
 * spread, then calls IAPHelper.process_sales.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;

// Represents a sale of premium currency.
public abstract class SaleCurrencyPremiumBase : IAPSale
{
    #region Constants
    private const string TIME_REMAINING_SECONDS_SAVE_KEY            = "SaleCurrencyPremium::TimeRemainingSeconds";
    private const string SALE_ACTIVATION_GRAB_COUNT_SAVE_KEY        = "SaleCurrencyPremium::SaleActivationGrabCount";

    private const float DEACTIVATION_COROUTINE_POLL_RATE            = 1.0f;
    /// <summary>
    /// The duration is 1800 seconds, so with a 1 second poll the countdown takes 1800 ticks.
    /// </summary>
    private const float SALE_DURATION_SECONDS                       = 30.0f * 60.0f;
    #endregion

    #region Events
    // Invoked when a premium currency sale starts.
    public static event System.Action on_currency_premium_sale_started_event = null;

    // Invoked when a premium currency sale ends.
    public static event System.Action on_currency_premium_sale_ended_event = null;
    #endregion

    #region Static Properties
    /// <summary>
    /// Static and saved, so every instance of every subclass shares a single countdown.
    /// </summary>
    public static float TimeRemainingSeconds
    {
        get { return SaveSystem.get_float(TIME_REMAINING_SECONDS_SAVE_KEY); }
        private set { SaveSystem.set_float(TIME_REMAINING_SECONDS_SAVE_KEY, value); }
    }

    // The grab count required to start a sale.
    public static int SaleActivationGrabCount
    {
        get
        {
            // On the first read, the threshold is set to the current grab count plus the default,
            // so a new player needs that many more grabs before the first sale.
            if(!SaveSystem.has_key(SALE_ACTIVATION_GRAB_COUNT_SAVE_KEY))
            {
                // Set default value for the first session the player plays.
                SaveSystem.set_int(SALE_ACTIVATION_GRAB_COUNT_SAVE_KEY, Statistics.NumGrabAttempts + ABVariables.SALE_ACTIVATION_GRABS_DEFAULT.Value);
            }

            return SaveSystem.get_int(SALE_ACTIVATION_GRAB_COUNT_SAVE_KEY);
        }
        private set { SaveSystem.set_int(SALE_ACTIVATION_GRAB_COUNT_SAVE_KEY, value); }
    }

    private static float PreviousPurchaseGrabValue
    {
        get
        {
            ProductIAPCurrencyPremium product = MonoBehaviourSingleton<ProductManager>.Instance.get_last_product_purchased<ProductIAPCurrencyPremium>();
            // The bonus applies only when the latest premium purchase happened during a sale,
            // meaning its sale date is not earlier than its no-sale date.
            if(product == null || product.LastPurchaseDateSale < product.LastPurchaseDateNoSale)
            {
                return 0.0f;
            }
            else
            {
                return ABVariables.GRAB_VALUE_PREVIOUS_PURCHASE_MODIFIER.Value;
            }
        }
    }
    #endregion

    #region Debug Methods
    /// <summary>
    /// The Conditional attributes strip calls to these helpers from builds that define neither
    /// UNITY_EDITOR nor DEBUG.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_apply_conditions()
    {
        // Ensure grab count conditions are met.
        if (Statistics.NumGrabAttempts < SaleActivationGrabCount)
        {
            Statistics.NumGrabAttempts = SaleActivationGrabCount;
        }

        // Force needed premium currency reduction.
        PlayerResource resource_premium = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_resource(PlayerResourceType.CurrencyPremium);
        if(resource_premium.Amount > ABVariables.SALE_ACTIVATION_CURRENCY_PREMIUM.Value)
        {
            // The difference is passed as a negative change, which brings the balance down to
            // exactly the threshold.
            resource_premium.change_amount(ABVariables.SALE_ACTIVATION_CURRENCY_PREMIUM.Value - resource_premium.Amount, PlayerResourceSource.IAP);
        }
    }

    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void debug_end_early(float seconds)
    {
        TimeRemainingSeconds = seconds;
    }
    #endregion
    
    #region Static Public Methods
    // Checks the current conditions meet the sale activation requirements.
    public static bool are_sale_conditions_met()
    {
        // Automatically activate if time remains.
        if (TimeRemainingSeconds > 0.0f)
        {
            return true;
        }

        // Check max premium currency amount.
        if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium) > ABVariables.SALE_ACTIVATION_CURRENCY_PREMIUM.Value)
        {
            return false;
        }

        // Check grab count.
        if (Statistics.NumGrabAttempts < SaleActivationGrabCount)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region Activation Methods
    public override bool should_activate()
    {
        return SaleCurrencyPremiumBase.are_sale_conditions_met();
    }
	
	protected override void activate_internal()
    {
        // Only a fresh sale sets the full duration and fires the start event; resuming with time
        // left just restarts the countdown.
        if (TimeRemainingSeconds <= 0)
        {
            // Set default time.
            TimeRemainingSeconds = SALE_DURATION_SECONDS;

            // Do start events.
            if (SaleCurrencyPremiumBase.on_currency_premium_sale_started_event != null)
            {
                SaleCurrencyPremiumBase.on_currency_premium_sale_started_event();
            }
        }

        // Start time-keeping deactivation coroutine here to allow sale to persist through shutdown.
        base.StopAllCoroutines();
        base.StartCoroutine(this.check_for_deactivation_coroutine());
    }

    protected override void deactivate_internal()
    {
    }
    #endregion

    #region Coroutines
    // Waits for every DEACTIVATION_COROUTINE_POLL_RATE seconds and subtracts the poll rate from the remaining
    // amount, eventually gets to zero and deactivates the sale.
    private IEnumerator check_for_deactivation_coroutine()
    {
        // The check runs after each decrement, so a time set by debug_end_early ends the loop at
        // the next check. The value can drop below 0, which is why it is reset to 0 afterwards.
        while (TimeRemainingSeconds > 0.0f)
        {
            yield return new WaitForSeconds(DEACTIVATION_COROUTINE_POLL_RATE);

            SaleCurrencyPremiumBase.TimeRemainingSeconds -= DEACTIVATION_COROUTINE_POLL_RATE;
        }

        // Run end events.
        if(SaleCurrencyPremiumBase.on_currency_premium_sale_ended_event != null)
        {
            // The end event fires before the next threshold is computed, so ProductManager has
            // already updated NumSalesIgnored when get_next_grab_requirement reads it.
            SaleCurrencyPremiumBase.on_currency_premium_sale_ended_event();
        }

        // Set sale state and activation conditions.
        SaleCurrencyPremiumBase.TimeRemainingSeconds = 0;
        SaleCurrencyPremiumBase.SaleActivationGrabCount = Statistics.NumGrabAttempts + this.get_next_grab_requirement();

        // Process other sales as needed.
        IAPHelper.process_sales();
    }

    private int get_next_grab_requirement()
    {
        // Scales the base by 1 + range * r^bias, where r = UnityEngine.Random.value in [0, 1],
        // then rounds up. For example, base 50, range 0.4, r 0.5 and bias 2 give 50 * 1.1 = 55.
        return Mathf.CeilToInt(this.get_next_grab_requirement_base() * (1.0f + ABVariables.GRAB_VALUE_RANGE.Value * Mathf.Pow(UnityEngine.Random.value, ABVariables.GRAB_VALUE_BIAS.Value)));
    }

    private float get_next_grab_requirement_base()
    {
        // Calculate statistics.
        // 1) Find the most recent purchased premium currency product.
        float days_since_last_premium_currency_purchase = 0.0f;
        ProductIAPCurrencyPremium last_product = MonoBehaviourSingleton<ProductManager>.Instance.get_last_product_purchased<ProductIAPCurrencyPremium>();
        if (last_product != null)
        {
            // Measured against NetworkTime.ProjectedDate; it stays 0 when no premium product was
            // ever bought.
            days_since_last_premium_currency_purchase = (float)(NetworkTime.ProjectedDate - last_product.LastPurchaseDate).TotalDays;
        }

        float num_sales_ignored = MonoBehaviourSingleton<ProductManager>.Instance.NumSalesIgnored;

        // 2) Get the total sale and no sale purchases.
        float purchases_sale = 0.0f;
        float purchases_no_sale = 0.0f;
        // This iterates ProductsIAPCurrencyPremium, which excludes pack variants, so pack
        // purchases don't count toward either total.
        foreach (ProductIAPCurrencyPremium product in MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremium)
        {
            purchases_no_sale += product.NumPurchasesNoSale;
            purchases_sale += product.NumPurchasesSale;
        }

        // Perform calculation.
        float lapsed_buyer_value = Mathf.Pow(Mathf.Max(days_since_last_premium_currency_purchase - ABVariables.GRAB_VALUE_LAPSED_BUYER_THRESHOLD.Value, 0.0f), ABVariables.GRAB_VALUE_LAPSED_BUYER_EXPONENT.Value) * ABVariables.GRAB_VALUE_LAPSED_BUYER_MODIFIER.Value;
        float sale_purchases_value = Mathf.Pow(purchases_sale, ABVariables.GRAB_VALUE_SALE_PURCHASES_EXPONENT.Value) * ABVariables.GRAB_VALUE_SALE_PURCHASES_MODIFIER.Value;
        float no_sale_purchases_value = Mathf.Pow(purchases_no_sale, ABVariables.GRAB_VALUE_NO_SALE_PURCHASES_EXPONENT.Value) * ABVariables.GRAB_VALUE_NO_SALE_PURCHASES_MODIFIER.Value;
        float sales_ignored_value = Mathf.Pow(num_sales_ignored, ABVariables.GRAB_VALUE_SALES_IGNORED_EXPONENT.Value) * ABVariables.GRAB_VALUE_SALES_IGNORED_MODIFIER.Value;

        // The summed terms are clamped to the configured min and max before
        // get_next_grab_requirement applies the random spread.
        return Mathf.Clamp(ABVariables.GRAB_VALUE_BASE.Value + SaleCurrencyPremiumBase.PreviousPurchaseGrabValue + lapsed_buyer_value + sale_purchases_value + no_sale_purchases_value + sales_ignored_value, ABVariables.GRAB_VALUE_MIN.Value, ABVariables.GRAB_VALUE_MAX.Value);
    }
    #endregion
}
