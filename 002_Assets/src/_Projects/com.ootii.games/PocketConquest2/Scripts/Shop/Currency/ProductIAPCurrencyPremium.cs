/*
 * Premium-currency IAP product that builds its store offer names from the resource type and its
 * variant. Variants numbered from PackOne upward use the pack template and have no sale name.
 */
using UnityEngine;

[System.Serializable]
public class ProductIAPCurrencyPremium : ProductIAP
{
	public enum Variant
	{
		Invalid,
		One,        
		Two,        
		Three,      
		Four,       
		Five,       
		Six,
		PackOne=101
    }

	[SerializeField] private Variant m_variant;

	private const string OFFER_KEY="CurrencyPremium";

	public Variant ProductVariant=>m_variant;

	public override PlayerResourceType PlayerResourceType=>PlayerResourceType.CurrencyPremium;

	protected override string OfferName
	{
		get
		{
			// Variants at 101 or above count as packs. PackOne gives "CurrencyPremiumPackOne",
			// while One gives "CurrencyPremiumVariantOne".
			bool pack=((int)ProductVariant>=(int)Variant.PackOne);
			return string.Format(pack?OFFER_ID_PACK_TEMPLATE:OFFER_ID_TEMPLATE,PlayerResourceType.CurrencyPremium.ToString(),ProductVariant.ToString());
		}
	}
	protected override string SaleName
	{
		get
		{
			bool pack=((int)ProductVariant>=(int)Variant.PackOne);
			// Packs pass an empty sale name into the IAPHelper lookups in ProductIAP. Other
			// variants get names such as "CurrencyPremiumSaleOne".
			return pack?string.Empty:string.Format(OFFER_ID_SALE_TEMPLATE,PlayerResourceType.CurrencyPremium.ToString(),ProductVariant.ToString());
		}
	}
	protected override string OfferKey=>OFFER_KEY;
}
