/*
 * Boost card. It shows the boost's IAP duration and an unavailable marker, and it refuses to buy a
 * boost that is not running once the active-boost limit is reached, using the same rule for both.
 */
using UnityEngine;

public class WidgetProductBoost : WidgetProductBase
{
	[SerializeField] UISprite m_unavailable;

	public ProductStandardBoost Product
	{
		get { return Data as ProductStandardBoost; }
	}

	public override void refresh()
	{
		if(Product == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		Boost boost = BoostManager.Instance.get_boost(Product.BoostType);

		NGUITools.SetActive(m_unavailable, !boost.IsActive && BoostManager.Instance.HasMaxActiveBoosts);
		
		// Duration is converted from seconds to minutes. Example: 90 seconds gives 1.5, which is
		// above 1, so the plural "Minutes" is used, and N0 shows the number as "2".
		float minutes = (float)boost.ActivationDurationIAP / 60f;
		m_label_amount.text = string.Format(minutes > 1f ? "{0} Minutes" : "{0} Minute", minutes.ToString("N0"));

		base.refresh();
	}

	public override void on_purchase_click()
	{
		Boost boost = BoostManager.Instance.get_boost(Product.BoostType);
		if(!boost.IsActive && BoostManager.Instance.HasMaxActiveBoosts)
		{
			PopupGenericMessage popup = PopupManager.Instance.get<PopupGenericMessage>();
			popup.show("Error", "You already have the maximum amount of active Boosts!");
			return;
		}
		
		confirm_purchase(Product.Price);
	}
}
