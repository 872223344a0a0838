/*
 * Limited-currency IAP product whose amount is computed in the game instead of being read from the
 * store offer. A base amount is scaled by the prize-line regen bonus, an AB-variable modifier and
 * a per-variant multiplier, then rounded.
 */
using UnityEngine;

[System.Serializable]
public class ProductIAPCurrencyLimited : ProductIAP
{
	public enum Variant
	{
		Invalid,
		One,        
		Two,        
		Three,      
		Four,       
		Five,       
		Six
    }

	[SerializeField] private Variant m_variant;
	[SerializeField] private int m_collection_base_amount;
	[SerializeField] private int m_round_multiple;

	private const string OFFER_KEY="CurrencyLimited";

	public Variant ProductVariant=>m_variant;

	public override PlayerResourceType PlayerResourceType=>PlayerResourceType.CurrencyLimited;

	public override int Amount
	{
		get
		{
			float bonus=MonoBehaviourSingleton<BonusManager>.Instance.get_prize_line_bonus_float_value(PrizeLineBonusType.RegenAmount);
			float variantMultiplier=MonoBehaviourSingleton<ProductManager>.Instance.get_limited_currency_amount_multiplier(ProductVariant);
			// Example: a base of 100, bonus 0.5, modifier 1 and multiplier 2 gives 100 × 1.5 × 2 =
			// 300. That value then goes to round_to_multiple with m_round_multiple.
			return MathHelper.round_to_multiple((m_collection_base_amount)*(1.0f+bonus *ABVariables.CURRENCY_LIMITED_SHOP_BONUS_MODIFIER.Value)*variantMultiplier,m_round_multiple);
		}
	}

	protected override string OfferName=>string.Format(OFFER_ID_TEMPLATE,PlayerResourceType.CurrencyLimited.ToString(),ProductVariant.ToString());
	/// <summary>
	/// Unlike premium packs, each variant here has a sale name, such as "CurrencyLimitedSaleOne".
	/// </summary>
	protected override string SaleName=>string.Format(OFFER_ID_SALE_TEMPLATE,PlayerResourceType.CurrencyLimited.ToString(),ProductVariant.ToString());

	protected override string OfferKey=>OFFER_KEY;
}
