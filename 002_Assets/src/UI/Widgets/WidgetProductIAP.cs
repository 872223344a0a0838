/*
 * Real-money card. It shows the amount, a sale badge, the store price and an appraisal. A purchase
 * first checks connectivity and overflow, then subscribes to the success event. On success for
 * this card's offer, it plays flyoffs with input blocked, then restores input and steps popups
 * back. If the IAP plugin is not initialized at Awake, the price is set again once it initializes.
 */
using UnityEngine;

public class WidgetProductIAP : WidgetProductBase
{
	[SerializeField] UILabel m_label_appraisal;

	public ProductIAP Product
	{
		get { return Data as ProductIAP; }
	}

	public override void refresh()
	{
		if(Product == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		// Both labels are optional, so layouts without an amount label or sale display still
		// refresh.
		if(m_label_amount != null)
		{
			m_label_amount.text = StringDefinitions.build_string(Product.PlayerResourceType, Product.Amount);
		}

		if(m_display_sale != null)
		{
			NGUITools.SetActive(m_display_sale, Product.IsOnSale);
	
			UILabel[] outline_labels = m_display_sale.GetComponentsInChildren<UILabel>();
			string sale_percent = StringDefinitions.build_percent_free(Product.get_percent_free());
			foreach(UILabel outline_label in outline_labels)
			{
				outline_label.text = sale_percent;
			}
		}

		base.refresh();
	}

	public override void on_purchase_click()
	{
		if(!NetworkStateManager.isConnected)
		{
			PopupManager.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
			return;
		}

		if(PlayerResourceManager.Instance.get_amount(Product.PlayerResourceType) > int.MaxValue - Product.Amount)
		{
			PopupGenericMessage popup = PopupManager.Instance.get<PopupGenericMessage>();
			popup.show("Error", string.Format("You've maxed your resource!\n\n{0}",
			                                  StringDefinitions.build_description(Product.PlayerResourceType, true)));
			return;
		}

		// Removing before adding leaves exactly one subscription, even after repeated taps.
		IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;

		purchase();
	}

	protected override void set_price_text()
	{
		if(Product == null)
		{
			return;
		}

		m_label_price.text = Application.isEditor ? "$00.00" : Product.DisplayPrice;

		if(m_label_appraisal == null)
		{
			return;
		}

		// The prefix is everything before the first digit. Example: "$4.99" gives index 1 and
		// prefix "$"; an appraisal of 9.2 rounds up to 10 and shows "$10.00". Text with no digit
		// gives -1, which is clamped to 0, so the prefix is empty.
		int index = Mathf.Max(0, m_label_price.text.IndexOfAny("0123456789".ToCharArray()));
		string prefix = m_label_price.text.Substring(0, index);

		m_label_appraisal.text = prefix + Mathf.Ceil(Product.Appraisal).ToString("0.00");
	}

	void on_purchase_successful_listener(IAPOffer offer)
	{
		// Every subscribed card receives all successful purchases, so only the matching offer is
		// handled. It unsubscribes before the activity check so an inactive card does not stay
		// subscribed.
		if(offer != Product.Offer)
		{
			return;
		}

		IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;

		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		UIManager.HUDTop.disable_input(this);

		ScreenManager.Instance.toggle_input_top_screen(this, false);
		PopupManager.Instance.toggle_input_top_popup(this, false);
		// Input on the HUD, the top screen and the top popup stays off until on_flyoffs_complete
		// runs after the returned duration.
		float popup_duration = FlyoffManager.Instance.show_popup_resource_flyoffs(this, Product.PlayerResourceType, Product.Amount, 0.0f, m_widget_position);

		GameHelper.wait_to_call(this, on_flyoffs_complete, popup_duration);
	}

	void on_flyoffs_complete()
	{
		UIManager.HUDTop.enable_input(this);

		ScreenManager.Instance.toggle_input_top_screen(this, true);
		PopupManager.Instance.toggle_input_top_popup(this, true);

		PopupManager.Instance.navigate_backwards();
	}
	
	void on_initialized_listener()
	{
		IAPHelper.on_initialized_event -= on_initialized_listener;
		set_price_text();
	}

	void Awake()
	{
		if(!IAPHelper.PluginInitialized)
		{
			IAPHelper.on_initialized_event += on_initialized_listener;
		}
	}
}
