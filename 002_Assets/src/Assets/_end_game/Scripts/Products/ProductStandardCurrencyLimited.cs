/*
 * Sells limited currency in exchange for another player resource. Price and yield per variant come
 * from ABVariables, and the yield also grows with the regen prize-line bonus. A purchase removes
 * the price, then grants the current Amount, and only after both does it call the base finalize.
 */
using UnityEngine;

public class ProductStandardCurrencyLimited : ProductStandard
{
	#region Enums
	public enum Variant
	{
		/// <summary>
		/// Invalid is 0, so an unassigned serialized variant falls to the default branches: it
		/// keeps the serialized price and gets a multiplier of 1.
		/// </summary>
		Invalid = 0,
		One,
		Two,
		Three,
		Four,
		Five,
		Six,
	}
	#endregion
	
	#region Members
	// Structure.
	[SerializeField]	private Variant m_variant;
	[SerializeField]	private int m_collection_base_amount;
	[SerializeField]	private int m_round_multiple;
	#endregion

	#region Static Delegates
	public new static System.Action<ProductStandardCurrencyLimited>			on_currency_limited_trade_event																= null;
	#endregion

	#region Properties
	public Variant ProductVariant
	{
		get { return m_variant; }
	}

    public override PlayerResourceChangeData Price
    {
        get
        {
            // Starts from the serialized price so Invalid keeps it; the resource type always stays
            // the serialized one.
            int price = base.Price.ChangeAmount;

            switch (m_variant)
            {
                case Variant.One: price = ABVariables.CURRENCY_LIMITED_VARIANT_1_PRICE.Value; break;
                case Variant.Two: price = ABVariables.CURRENCY_LIMITED_VARIANT_2_PRICE.Value; break;
                case Variant.Three: price = ABVariables.CURRENCY_LIMITED_VARIANT_3_PRICE.Value; break;
                case Variant.Four: price = ABVariables.CURRENCY_LIMITED_VARIANT_4_PRICE.Value; break;
                case Variant.Five: price = ABVariables.CURRENCY_LIMITED_VARIANT_5_PRICE.Value; break;
                case Variant.Six: price = ABVariables.CURRENCY_LIMITED_VARIANT_6_PRICE.Value; break;
                default: break;
            }

            return new PlayerResourceChangeData(base.Price.ResourceType, price);
        }
    }

	public int Amount
	{
		get
		{
			float bonusValue = MonoBehaviourSingleton<BonusManager>.Instance.get_prize_line_bonus_float_value(PrizeLineBonusType.RegenAmount);
            float productMultiplier = MonoBehaviourSingleton<ProductManager>.Instance.get_limited_currency_amount_multiplier(ProductVariant);

			// Amount is base * (1 + bonus * modifier) * variant multiplier, passed to
			// MathHelper.round_to_multiple with m_round_multiple. For example, base 100, bonus
			// 0.5, modifier 1 and multiplier 2 give 300, already a multiple of 50. The value is
			// recomputed on every read, so it follows the current bonuses.
			return MathHelper.round_to_multiple(m_collection_base_amount * (1.0f + bonusValue * ABVariables.CURRENCY_LIMITED_SHOP_BONUS_MODIFIER.Value) * productMultiplier, m_round_multiple);
		}
	}
	#endregion
	
	#region Public Methods
	public override void finalize_purchase()
	{
		// Nothing is granted or recorded unless the price could be removed first.
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(this.Price, ProductBase.get_shop_source(Price)))
		{
			return;
		}

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyLimited, this.Amount, ProductBase.get_shop_source(Price));
		
		base.finalize_purchase();
	}
	#endregion
}
