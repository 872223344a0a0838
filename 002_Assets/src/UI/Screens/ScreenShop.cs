/*
 * Runs the shop screen. It switches between a main page (or a starter-pack page while that offer
 * is active) and three product tabs: boosts, limited currency and premium currency.
 * set_active_display is the hub: it toggles which grid is visible and, for a product tab, points
 * the inherited m_widgets, m_widget_grid and m_data at that tab's cached widgets and product list
 * before setup_widgets lays them out. show records the tab the screen was opened on, so
 * navigate_backwards can step back to Main before leaving. refresh re-evaluates the sale,
 * ad-removal and boost-limit banners, and runs after popup dismissal, sale changes, purchases and
 * timer completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenShop : ScreenScrollView
{
	[SerializeField] Transform m_offset;
	[SerializeField] Transform m_header_boosts;
	[SerializeField] Transform m_header_boosts_starter;
	[SerializeField] Transform m_header_currency_limited;
	[SerializeField] Transform m_header_currency_limited_starter;
	[SerializeField] Transform m_header_currency_premium;
	[SerializeField] Transform m_header_currency_premium_starter;
	[SerializeField] UIGrid m_grid_main;
	[SerializeField] UIGrid m_grid_starter_pack;
	[SerializeField] UIGrid m_grid_iap_currency_limited;
	[SerializeField] UIGrid m_grid_iap_currency_premium;
	[SerializeField] UIGrid m_grid_standard_boosts;
	[SerializeField] UIGrid m_grid_standard_currency_limited;
	[SerializeField] UILabel m_boost_limit_description;
	[SerializeField] GameObject m_boost_limit_info;
	[SerializeField] GameObject m_display_ad_removal;
	[SerializeField] GameObject[] m_display_sale_currency_premium;

	const float OFFSET_OVERFLOW = -990f;
	const int MAX_VIEWABLE_WIDGETS = 3;

	ShopDisplay m_current_display = ShopDisplay.Main;
	/// <summary>
	/// The tab passed to show. navigate_backwards returns to Main inside the screen only when this
	/// is Main; any other entry tab closes the screen directly.
	/// </summary>
	ShopDisplay m_point_of_entry  = ShopDisplay.Main;
	public ShopDisplay CurrentDisplay { get { return m_current_display; } }
	WidgetProductBoost[] m_widgets_standard_boost;
	WidgetProductCurrencyLimited[] m_widgets_standard_currency_limited;
	WidgetProductIAP[] m_widgets_iap_currency_limited;
	WidgetProductIAP[] m_widgets_iap_currency_premium;

	/// <summary>
	/// Only the two currency types map to a tab. Any other type does nothing, and does not call
	/// base.show either.
	/// </summary>
	public void show(PlayerResourceType type)
	{
		if(type == PlayerResourceType.CurrencyLimited)
		{
			show(ShopDisplay.CurrencyLimited);
		}
		else if(type == PlayerResourceType.CurrencyPremium)
		{
			show(ShopDisplay.CurrencyPremium);
		}
	}

	public void show(ShopDisplay display = ShopDisplay.Main)
	{
		base.show();
		// set_active_display returns early when the tab already matches m_current_display, and
		// m_current_display is not reset between showings. Reopening on the same tab therefore
		// leaves the grids as they were, and refresh re-evaluates them.
		m_point_of_entry = display;
		set_active_display(display);
	}

	public override void refresh()
	{
		base.refresh();

		refresh_boost_limit_info();

		NGUITools.SetActive(m_display_sale_currency_premium, IAPHelper.IsSaleActive);

		refresh_ad_removal_info();

		if(m_current_display == ShopDisplay.Main)
		{
			// The starter pack can start or expire while Main is open, so the choice between the
			// main and starter grids is made again here. The timer coroutine runs on the starter
			// grid's object, so Unity stops it when that grid is deactivated.
			NGUITools.SetActive(m_grid_main, !StarterPack.Instance.is_active());
			NGUITools.SetActive(m_grid_starter_pack, StarterPack.Instance.is_active());
			if(m_grid_starter_pack.gameObject.activeSelf)
			{
				m_grid_starter_pack.StartCoroutine(timer_coroutine());
			}
		}
	}

	public override bool navigate_backwards()
	{
		// Example: opened on Main, the player taps Boosts and then Back, which returns to Main and
		// reports the back press as handled; a second Back goes to the base class and leaves the
		// screen.
		if(m_grid_main.gameObject.activeSelf    ||
		   m_grid_starter_pack.gameObject.activeSelf || 
		   m_point_of_entry != ShopDisplay.Main)
		{
			return base.navigate_backwards();
		}
		else
		{
			set_active_display(ShopDisplay.Main);
			return true;
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		SoundManager.Instance.duck_music();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		SoundManager.Instance.lift_music();
	}
	public void on_boosts_click()
	{
		set_active_display(ShopDisplay.Boosts);
	}

	public void on_currency_limited_click()
	{
		set_active_display(ShopDisplay.CurrencyLimited);
	}

	public void on_currency_premium_click()
	{
		set_active_display(ShopDisplay.CurrencyPremium);
	}

	public void on_starter_pack_click()
	{
		PopupStarterPack popup = PopupManager.Instance.get<PopupStarterPack>();
		popup.show();
	}

	/// <summary>
	/// Picks the header variant that matches the current layout, using the starter variant while
	/// the starter grid is active. Returns null for Main or any unhandled value.
	/// </summary>
	public Transform get_transform_of_header(ShopDisplay sub_display)
	{
		if(sub_display == ShopDisplay.Boosts)
		{
			return m_grid_starter_pack.gameObject.activeSelf ? m_header_boosts_starter : m_header_boosts;
		}
		else if(sub_display == ShopDisplay.CurrencyLimited)
		{
			return m_grid_starter_pack.gameObject.activeSelf ? m_header_currency_limited_starter : m_header_currency_limited;
		}
		else if(sub_display == ShopDisplay.CurrencyPremium)
		{
			return m_grid_starter_pack.gameObject.activeSelf ? m_header_currency_premium_starter : m_header_currency_premium;
		}

		return null;
	}

	/// <summary>
	/// Switches to the tab that owns the product, scrolls to it, then looks up its widget. Product
	/// types outside the three checked here leave the tab unchanged. Returns null when no widget is
	/// found for the product.
	/// </summary>
	public Transform get_transform_of_purchase_button(ProductBase product)
	{
		if(product is ProductStandardBoost)
		{
			set_active_display(ShopDisplay.Boosts);
		}
		else if(product is ProductStandardCurrencyLimited)
		{
			set_active_display(ShopDisplay.CurrencyLimited);
		}
		else if(product is ProductIAPCurrencyPremium)
		{
			set_active_display(ShopDisplay.CurrencyPremium);
		}

		snap_to_data(product);

		WidgetProductBase widget = get_widget(product) as WidgetProductBase;
		if(widget == null)
		{
			return null;
		}

		return widget.TransformPurchase;
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();
		PopupBase.on_popup_dismiss_event 	  += on_popup_dismiss_listener;
		IAPHelper.on_active_sale_changed_event += on_active_sale_changed_listener;
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
	}

	protected override void on_timer_complete()
	{
		base.on_timer_complete();
		refresh();
	}

	protected override void fetch_seconds()
	{
		// Feeds the inherited timer with the starter pack's remaining time, so on_timer_complete
		// fires when the offer ends.
		m_seconds = (float)StarterPack.Instance.TimeRemaining.TotalSeconds;
	}
	
	protected override void setup_display()
	{
		// Caches each grid's widgets in sorted order; assign_widgets_and_data later picks one of
		// these arrays for the tab being shown.
		m_widgets_standard_boost 			= SortingHelper.get_sorted_component_list<WidgetProductBoost>(m_grid_standard_boosts, true);
		m_widgets_standard_currency_limited = SortingHelper.get_sorted_component_list<WidgetProductCurrencyLimited>(m_grid_standard_currency_limited, true);
		m_widgets_iap_currency_limited = SortingHelper.get_sorted_component_list<WidgetProductIAP>(m_grid_iap_currency_limited, true);
		m_widgets_iap_currency_premium 		= SortingHelper.get_sorted_component_list<WidgetProductIAP>(m_grid_iap_currency_premium, true);
	}

	void refresh_ad_removal_info()
	{
		// Hidden first, so any tab or flag combination not matched below leaves the banner off.
		NGUITools.SetActive(m_display_ad_removal, false);

		if(AdManager.Instance.IsInterstitialPossible)
		{
			if(m_current_display == ShopDisplay.CurrencyPremium)
			{
				NGUITools.SetActive(m_display_ad_removal, true);
				m_display_ad_removal.GetComponentInChildren<UILabel>().text = string.Format("Any purchase of {0} removes ads forever!", "Gems");
			}
			else if(m_current_display == ShopDisplay.CurrencyLimited &&
			        ABVariables.IAP_CURRENCY_LIMITED_AVAILABILITY.Value)
			{
				NGUITools.SetActive(m_display_ad_removal, true);
				m_display_ad_removal.GetComponentInChildren<UILabel>().text = string.Format("Any purchase of {0} removes ads forever!", "Coins");
			}
		}
	}

	void refresh_boost_limit_info()
	{
		if(m_current_display != ShopDisplay.Boosts)
		{
			NGUITools.SetActive(m_boost_limit_info, false);
			return;
		}

		// Collects the distinct boost types among the shown products. The banner appears only when
		// there are more distinct types than the active-boost limit and that limit is already
		// reached. Example: 5 types, a limit of 3 and HasMaxActiveBoosts true gives a visible
		// banner.
		List<BoostType> displayed_boosts = new List<BoostType>();
		for(int i = 0; i < m_data.Length; ++i)
		{
			ProductStandardBoost product = m_data[i] as ProductStandardBoost;
			if(product == null)
			{
				continue;
			}

			if(!displayed_boosts.Contains(product.BoostType))
			{
				displayed_boosts.Add(product.BoostType);
			}
		}

		NGUITools.SetActive(m_boost_limit_info, displayed_boosts.Count > BoostManager.Instance.MaxActiveBoosts && BoostManager.Instance.HasMaxActiveBoosts);
		m_boost_limit_description.text = string.Format("You may have {0} active Boosts.", BoostManager.Instance.MaxActiveBoosts);
	}

	void set_active_display(ShopDisplay display)
	{
		if(display == m_current_display)
		{
			return;
		}

		// Resets the inherited timer on every tab change; Main restarts the countdown below only
		// when the starter grid is shown.
		m_seconds = 0.0f;
		m_current_display = display;

		NGUITools.SetActive(m_grid_standard_boosts, 		 display == ShopDisplay.Boosts);
		// The A/B flag picks either the standard coin grid or the IAP coin grid;
		// assign_widgets_and_data must read the same flag so the data matches the visible grid.
		NGUITools.SetActive(m_grid_standard_currency_limited,display == ShopDisplay.CurrencyLimited && !ABVariables.IAP_CURRENCY_LIMITED_AVAILABILITY.Value);
		NGUITools.SetActive(m_grid_iap_currency_limited,	 display == ShopDisplay.CurrencyLimited && ABVariables.IAP_CURRENCY_LIMITED_AVAILABILITY.Value);
		NGUITools.SetActive(m_grid_iap_currency_premium,	 display == ShopDisplay.CurrencyPremium);
		NGUITools.SetActive(m_grid_main,					(display == ShopDisplay.Main) && !StarterPack.Instance.is_active());
		NGUITools.SetActive(m_grid_starter_pack,			(display == ShopDisplay.Main) && StarterPack.Instance.is_active());

		NGUITools.SetActive(m_display_sale_currency_premium,(display == ShopDisplay.Main) && IAPHelper.IsSaleActive);

		refresh_ad_removal_info();

		// Main has no widget list, so it stops before assign_widgets_and_data. m_data keeps the
		// previous tab's products.
		if(m_current_display == ShopDisplay.Main)
		{
			NGUITools.SetActive(m_boost_limit_info, false);
			if(m_grid_starter_pack.gameObject.activeSelf)
			{
				m_grid_starter_pack.StartCoroutine(timer_coroutine());
			}
			return;
		}

		// Order matters: the grid is assigned before its transform is cached and before
		// setup_widgets uses it, and refresh_boost_limit_info reads the newly assigned m_data.
		assign_widgets_and_data();
		m_widget_grid_transform = m_widget_grid.transform;
		setup_widgets();
		refresh_boost_limit_info();

		// Example: 5 products (more than 3) give an x of -990 and a clip offset of 0; 2 products
		// give an x of -cellWidth and a clip offset of +cellWidth.
		m_offset.transform.localPosition  = new Vector3(m_data.Length > MAX_VIEWABLE_WIDGETS ? OFFSET_OVERFLOW : -m_widget_grid.cellWidth, m_offset.transform.localPosition.y, 0.0f);
		m_panel.clipOffset = new Vector2(m_data.Length > MAX_VIEWABLE_WIDGETS ? 0.0f : m_widget_grid.cellWidth, 0.0f);
	}

	void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
	{
		if(IsShowing)
		{
			refresh();
		}
	}

	/// <summary>
	/// Main matches no branch, so the inherited fields keep their previous values.
	/// </summary>
	void assign_widgets_and_data()
	{
		if(m_current_display == ShopDisplay.Boosts)
		{
			m_widgets 	 = m_widgets_standard_boost;
			m_widget_grid = m_grid_standard_boosts;
			m_data 		 = ProductManager.Instance.ProductsStandardBoost;
		}

		if(m_current_display == ShopDisplay.CurrencyLimited)
		{
			if(ABVariables.IAP_CURRENCY_LIMITED_AVAILABILITY.Value)
			{
				m_widgets 	  = m_widgets_iap_currency_limited;
				m_widget_grid = m_grid_iap_currency_limited;
				m_data 		  = ProductManager.Instance.ProductsIAPCurrencyLimited;
			}
			else
			{
				m_widgets 	  = m_widgets_standard_currency_limited;
				m_widget_grid = m_grid_standard_currency_limited;
				m_data 		  = ProductManager.Instance.ProductsStandardCurrencyLimited;
			}
		}

		if(m_current_display == ShopDisplay.CurrencyPremium)
		{
			m_widgets 	  = m_widgets_iap_currency_premium;
			m_widget_grid = m_grid_iap_currency_premium;
			m_data 		  = ProductManager.Instance.ProductsIAPCurrencyPremium;
		}
	}

	protected override void on_popup_dismiss_listener(PopupBase popup)
	{
		base.on_popup_dismiss_listener(popup);

		if(IsShowing)
		{
			refresh();
		}
	}

	void on_purchase_successful_listener(IAPOffer offer)
	{
		// Unlike the sale and popup listeners, this refreshes without checking IsShowing.
		refresh();
	}
}
