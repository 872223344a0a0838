/*
 * Component holding extra resources and boosts that come with a purchase. ProductBase finds these
 * components on its own GameObject and activates them when a purchase is finalized. ProductIAP
 * adds their appraised value to its own appraisal.
 */
using System;
using UnityEngine;

public class GiftWithPurchase : MonoBehaviour
{
	[SerializeField] private PlayerResourceChangeData[] m_resources;
	[SerializeField] private BoostType[] m_boosts;

	public int NumCurrencyLimited => GameHelperPC2.total_change_amount(m_resources,PlayerResourceType.CurrencyLimited);
	public int NumCurrencyPrimary => GameHelperPC2.total_change_amount(m_resources,PlayerResourceType.CurrencyPrimary);
	public int NumBoosts => Array.FindAll(m_boosts,x=>x!=BoostType.Invalid).Length;

	public float appraise()
	{
		float appraisal=0.0f;
		// Limited and premium currency are both converted into the same money unit per coin from
		// ProductManager, so the two can be summed. Resource types other than these two add
		// nothing here, primary currency included.
		float curr_limited_price=MonoBehaviourSingleton<ProductManager>.Instance.calculate_price_per_currency_limited();
		float curr_premium_price=MonoBehaviourSingleton<ProductManager>.Instance.calculate_price_per_currency_premium();
		foreach(PlayerResourceChangeData resource in m_resources)
		{
			if(resource.ResourceType==PlayerResourceType.CurrencyLimited)
			{
				appraisal+=resource.ChangeAmount*curr_limited_price;
			}
			else if(resource.ResourceType==PlayerResourceType.CurrencyPremium)
			{
				appraisal+=resource.ChangeAmount*curr_premium_price;
			}
		}
		foreach(BoostType boost in m_boosts)
		{
			// Each boost is valued at its shop product's premium-currency price times the money
			// value of one premium coin. Example: a 20-coin boost at 0.01 per coin adds 0.2.
			appraisal+=MonoBehaviourSingleton<ProductManager>.Instance.get_product(boost,PlayerResourceType.CurrencyPremium).Price.ChangeAmount*curr_premium_price;
		}
		return appraisal;
	}

	/// <summary>
	/// Grants each resource change with IAP as its source, then activates each listed boost as a
	/// shop activation.
	/// </summary>
	public void activate()
	{
		foreach(PlayerResourceChangeData resource in m_resources)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource,PlayerResourceSource.IAP);
		}
		foreach(BoostType boost in m_boosts)
		{
			MonoBehaviourSingleton<BoostManager>.Instance.get_boost(boost).activate(BoostActivationType.Shop);
		}
	}
}
