/*
 * Base shop product component that carries display and sort data and counts how often and when it
 * was bought, split between sale and regular purchases. finalize_purchase activates the gift
 * components on the same GameObject. It then updates the matching counter and date using the
 * network-projected date and raises the static on_purchased_event. The counters persist only
 * through save and load, under keys built from the object's ToString.
 */
using System;
using UnityEngine;

public abstract class ProductBase : MonoBehaviour,ISortable,IScrollViewData
{
	[SerializeField] private ResourceID m_widget_id;
	[SerializeField] private string m_display_name;
	[SerializeField] private int m_sort_weight;
	[SerializeField] private bool m_best_deal;
	[SerializeField] private bool m_most_popular;

	private GiftWithPurchase[] m_gifts;

	public static Action<ProductBase> on_purchased_event=null;

	public int NumPurchasesNoSale{get;private set;}
	public int NumPurchasesSale{get;private set;}
	public DateTime LastPurchaseDateNoSale{get;private set;}
	public DateTime LastPurchaseDateSale{get;private set;}

	public ResourceID WidgetID=>m_widget_id;
	public virtual string DisplayName=>m_display_name;
	public bool BestDeal=>m_best_deal;
	public bool MostPopular=>m_most_popular;
	public string IconName=>string.Empty;
	public int SortWeight=>m_sort_weight;
	public string ObjectName=>ToString();
	public int NumPurchases=>NumPurchasesNoSale+NumPurchasesSale;
	/// <summary>
	/// Returns the later of the two dates. Both stay at the default DateTime until a purchase is
	/// made or a saved value is loaded.
	/// </summary>
	public DateTime LastPurchaseDate=>LastPurchaseDateNoSale>LastPurchaseDateSale?LastPurchaseDateNoSale:LastPurchaseDateSale;

	/// <summary>
	/// Gifts are looked up on first access and cached, so gift components added afterwards are not
	/// picked up.
	/// </summary>
	public GiftWithPurchase[] Gifts
	{
		get
		{
			if(m_gifts==null)
			{
				m_gifts=GetComponents<GiftWithPurchase>();
			}
			return m_gifts;
		}
	}

	/// <summary>
	/// ObjectName is ToString(), so two products produce distinct save keys only if their ToString
	/// values differ.
	/// </summary>
	private string NumPurchasesNoSaleSaveKey=>ObjectName+"::NumPurchases";
	private string NumPurchasesSaleSaveKey=>ObjectName+"::NumPurchasesSale";
	private string LastPurchaseDateNoSaleSaveKey=>ObjectName+"::LastPurchaseDateNoSale";
	private string LastPurchaseDateSaleSaveKey=>ObjectName+"::LastPurchaseDateSale";

	public virtual bool IsOnSale=>false;

	/// <summary>
	/// Maps a change's resource type to the matching shop source. Types other than premium and
	/// primary currency give Invalid.
	/// </summary>
	public static PlayerResourceSource get_shop_source(PlayerResourceChangeData change)
	{
		if(change.ResourceType==PlayerResourceType.CurrencyPremium)
		{
			return PlayerResourceSource.ShopCurrencyPremium;
		}
		else if(change.ResourceType==PlayerResourceType.CurrencyPrimary)
		{
			return PlayerResourceSource.ShopCurrencyPrimary;
		}
		return PlayerResourceSource.Invalid;
	}

	public virtual void finalize_purchase()
	{
		foreach(GiftWithPurchase gift in Gifts)
		{
			gift.activate();
		}
		// For IAP products IsOnSale is a live store check, so the sale or regular counter depends
		// on the state at the moment of finalizing.
		if(IsOnSale)
		{
			NumPurchasesSale++;
			LastPurchaseDateSale=NetworkTime.ProjectedDate;
		}
		else
		{
			NumPurchasesNoSale++;
			LastPurchaseDateNoSale=NetworkTime.ProjectedDate;
		}
		// Subscribers run after the counters change, so they see the new totals. Nothing is saved
		// at this point.
		if(on_purchased_event!=null)
		{
			on_purchased_event(this);
		}
	}

	public virtual void on_setup()
	{
	}

	public virtual void load()
	{
		// Missing keys give zero counts and a default DateTime.
		NumPurchasesNoSale=SaveSystem.get_int(NumPurchasesNoSaleSaveKey,0);
		NumPurchasesSale=SaveSystem.get_int(NumPurchasesSaleSaveKey,0);
		LastPurchaseDateNoSale=SaveSystem.get_date(LastPurchaseDateNoSaleSaveKey,new DateTime());
		LastPurchaseDateSale=SaveSystem.get_date(LastPurchaseDateSaleSaveKey,new DateTime());
	}

	public void save()
	{
		SaveSystem.set_int(NumPurchasesNoSaleSaveKey,NumPurchasesNoSale);
		SaveSystem.set_int(NumPurchasesSaleSaveKey,NumPurchasesSale);
		SaveSystem.set_date(LastPurchaseDateNoSaleSaveKey,LastPurchaseDateNoSale);
		SaveSystem.set_date(LastPurchaseDateSaleSaveKey,LastPurchaseDateSale);
	}
}
