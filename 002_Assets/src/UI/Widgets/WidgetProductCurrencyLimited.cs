/*
 * Coin card priced in another currency. It shows the coin amount and blocks purchases that would
 * overflow the balance. After a purchase it plays resource flyoffs from the amount label while the
 * shop and top HUD ignore input.
 */
using UnityEngine;

public class WidgetProductCurrencyLimited : WidgetProductBase
{
	public ProductStandardCurrencyLimited Product
	{
		get { return Data as ProductStandardCurrencyLimited; }
	}

	public override void refresh()
	{
		if(Product == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		m_label_amount.text = Product.Amount.ToString("N0") + " Coins";

		base.refresh();
	}

	public override void on_purchase_click()
	{
		// Written as current > int.MaxValue - amount, so the check never computes current +
		// amount, which could itself overflow.
		if(PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyLimited) > int.MaxValue - Product.Amount)
		{
			PopupGenericMessage popup = PopupManager.Instance.get<PopupGenericMessage>();
			popup.show("Error", string.Format("You've maxed your resource!\n\n{0}",
			                                  StringDefinitions.build_description(PlayerResourceType.CurrencyLimited, true)));
			return;
		}
		
		confirm_purchase(Product.Price);
	}

	protected override void purchase()
	{
		// Subscribes before finalizing so the resource change raised by the purchase is caught.
		// The listener unsubscribes itself on the first coin change from a shop source and ignores
		// other changes.
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		base.purchase();
	}

	void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
	{
		if(type == PlayerResourceType.CurrencyLimited)
		{
			if(source == PlayerResourceSource.ShopCurrencyPremium || 
			   source == PlayerResourceSource.ShopCurrencyPrimary)
			{
				PlayerResource.on_resource_changed_event -= on_resource_changed_listener;

				UIManager.HUDTop.disable_input(this);

				ScreenShop shop_screen = ScreenManager.Instance.get<ScreenShop>();
				shop_screen.disable_input(this);
				// The returned flyoff duration is used to re-enable input on both the shop and the
				// HUD once the animation ends.
				float duration = FlyoffManager.Instance.show_popup_resource_flyoffs(this, type, delta, 0.0f, m_label_amount.transform);
				shop_screen.enable_input(this, duration);

				UIManager.HUDTop.enable_input(this, duration);
			}
		}
	}
}
