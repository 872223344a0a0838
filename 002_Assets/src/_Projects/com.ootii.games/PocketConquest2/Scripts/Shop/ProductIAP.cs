/// <summary>
/// Abstract store-backed product. Subclasses supply the offer name, sale name and consumable key,
/// and this class resolves the IAPOffer through IAPHelper and reads the amount from it. Buying
/// happens in two steps. finalize_purchase only starts the store purchase. The ProductBase
/// bookkeeping runs later, when IAPHelper reports success for this product's offer, which needs
/// on_setup to have subscribed the listener first.
/// </summary>
[System.Serializable]
public abstract class ProductIAP : ProductBase
{
	protected const string OFFER_ID_TEMPLATE="{0}Variant{1}";
	protected const string OFFER_ID_PACK_TEMPLATE="{0}{1}";
	protected const string OFFER_ID_SALE_TEMPLATE="{0}Sale{1}";

	public string DisplayPrice => Offer.Price;
	
	public IAPOffer Offer => IAPHelper.get_offer(OfferName,SaleName);

	public override bool IsOnSale=>IAPHelper.is_on_sale(OfferName,SaleName);

	public virtual int Amount
	{
		get
		{
			// A missing offer gives 0, and an offer without the OfferKey entry gives -1, so
			// callers can tell the two cases apart.
			if(Offer==null)
			{
				return 0;
			}
			var dict=Offer.consumable_info;
			int amount=0;
			if(!dict.TryGetValue(OfferKey,out amount))
			{
				return -1;
			}
			return amount;
		}
	}
	
	public virtual float Appraisal
	{
		get
		{
			// Example: an Amount of 100 at 0.01 per coin, plus gifts appraised at 0.5, gives 1.5.
			float total=Amount*MonoBehaviourSingleton<ProductManager>.Instance.calculate_price_per_currency(PlayerResourceType);
			foreach(GiftWithPurchase gift in Gifts)
			{
				total+=gift.appraise();
			}
			return total;
		}
	}

	public virtual PlayerResourceType PlayerResourceType=>PlayerResourceType.Invalid;

	protected abstract string OfferKey{get;}
	protected abstract string OfferName{get;}
	protected abstract string SaleName{get;}

	public override void on_setup()
	{
		base.on_setup();
		IAPHelper.on_purchase_successful_event+=on_purchase_successful_listener;
	}

	public override void finalize_purchase()
	{
		Offer.purchase();
	}

	public float get_percent_free()
	{
		if(!IsOnSale)
		{
			return 0.0f;
		}
		var offerOnSale=IAPHelper.get_offer(SaleName);
		if(offerOnSale==null)
		{
			return 0.0f;
		}
		var nonSaleOffer=IAPHelper.get_offer(OfferName);
		if(nonSaleOffer==null)
		{
			return 0.0f;
		}
		int saleAmount=0;
		var dict=offerOnSale.consumable_info;
		if(!dict.TryGetValue(OfferKey,out saleAmount))
		{
			return 0.0f;
		}
		int nonSaleAmount=0;
		dict=nonSaleOffer.consumable_info;
		if(!dict.TryGetValue(OfferKey,out nonSaleAmount))
		{
			return 0.0f;
		}
		// Gives the extra share the sale offer grants over the regular offer. Example: 120 against
		// 100 gives 0.2.
		return (float)(saleAmount-nonSaleAmount)/nonSaleAmount;
	}

	private void on_purchase_successful_listener(IAPOffer offer)
	{
		// Offer is resolved again on every call, so purchases of other products' offers are
		// ignored here.
		if(offer!=Offer)
		{
			return;
		}
		on_purchase_successful();
	}

	protected virtual void on_purchase_successful()
	{
		// Calls the ProductBase version directly, because this class's own finalize_purchase only
		// starts a store purchase.
		base.finalize_purchase();
	}
}
