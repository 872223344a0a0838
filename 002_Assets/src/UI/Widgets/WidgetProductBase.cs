/*
 * Base for shop product cards. populate binds a ProductBase, attaches its model widget, writes the
 * title and badges, then calls refresh; subclasses extend refresh and finish with base.refresh to
 * set the price. Data that is not a product hides the card. Purchases go through confirm_purchase,
 * whose popup calls purchase, which finalizes on the product.
 */
using UnityEngine;

public abstract class WidgetProductBase : WidgetScrollable
{
	[SerializeField] protected Transform m_widget_position; 
	[SerializeField] protected WidgetIcon2D m_icon_currency_premium;
	[SerializeField] protected WidgetIcon2D m_icon_currency_primary;
	[SerializeField] protected GameObject m_display_best_deal;
	[SerializeField] protected GameObject m_display_most_popular;
	[SerializeField] protected GameObject m_display_sale;
	[SerializeField] protected UILabel m_label_title;
	[SerializeField] protected UILabel m_label_price;
	[SerializeField] protected UILabel m_label_amount;
	[SerializeField] protected UIButton m_button_purchase;
	[SerializeField] protected int m_max_price_label_width;
	[SerializeField] protected int m_max_price_chars;

	ProductBase m_data;

	public override IScrollViewData Data
	{
		get { return m_data; }
	}

	public Transform TransformPurchase
	{
		get { return m_button_purchase.transform; }
	}

	public override void populate(object data)
	{
		m_data = data as ProductBase;
		if(m_data == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		UIHelper.attach_widget(m_data.WidgetID, m_widget_position);

		// GetComponentsInChildren includes the title label itself, so the title and its child
		// outline labels all get the same text.
		UILabel[] outline_labels = m_label_title.GetComponentsInChildren<UILabel>();
		foreach(UILabel outline_label in outline_labels)
		{
			outline_label.text = m_data.DisplayName;
		}

		NGUITools.SetActive(m_display_best_deal,  m_data.BestDeal);
		NGUITools.SetActive(m_display_most_popular, m_data.MostPopular);

		refresh();
	}

	public override void refresh()
	{
		set_price_text();
	}

	public abstract void on_purchase_click();

	protected virtual void purchase()
	{
		m_data.finalize_purchase();
	}

	protected virtual void confirm_purchase(PlayerResourceChangeData price)
	{
		string body = string.Format("Purchase {0} for {1}?", m_data.DisplayName, StringDefinitions.build_string(price));

		PopupConfirmation popup = PopupManager.Instance.get<PopupConfirmation>();
		popup.show("Purchase", body, purchase);
	}

	protected virtual void set_price_text()
	{
		// Only standard products are priced here. Other products return early and leave the label
		// to a subclass override.
		ProductStandard standard_product = m_data as ProductStandard;
		if(standard_product == null)
		{
			return;
		}

		// Example: a price of 1234567 formats as "1,234,567" (9 characters, with a
		// culture-dependent separator). If that exceeds m_max_price_chars, the label shrinks its
		// text into the fixed width; otherwise it grows to fit.
		string price_string = standard_product.Price.ChangeAmount.ToString("N0");
		if(price_string.Length > m_max_price_chars)
		{
			m_label_price.overflowMethod = UILabel.Overflow.ShrinkContent;
			m_label_price.width = m_max_price_label_width;
		}
		else
		{
			m_label_price.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		m_label_price.text = price_string;
		
		// Only the premium and primary icons exist, so a price in any other resource type shows
		// neither icon.
		NGUITools.SetActive(m_icon_currency_premium, standard_product.Price.ResourceType == PlayerResourceType.CurrencyPremium);
		NGUITools.SetActive(m_icon_currency_primary, standard_product.Price.ResourceType == PlayerResourceType.CurrencyPrimary);
	}
}
