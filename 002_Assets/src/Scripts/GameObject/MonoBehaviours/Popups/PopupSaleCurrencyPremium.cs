using UnityEngine;

public class PopupSaleCurrencyPremium : PopupBase
{
	WidgetProductIAP[] m_widgets_iap;

    #region Properties.

    public static bool Pending
	{
		get; set;
	}

	#endregion

	#region Methods.

	/// <summary>
	/// Show the popup if it is pending.
	/// </summary>
	/// <returns><c>true</c>, show_if_pending the popup if was shown, <c>false</c> otherwise.</returns>
	public static bool show_if_pending()
	{
		// Only show if we are pending, or another popup or screen is not already pending, make sure we are in the correct screen.
		if(Pending == false || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() || 
			(MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() && MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>() == false)
			&& MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenShop>() == false)
		{
			return false;
		}		

		// Show the popup.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSaleCurrencyPremium>().show();
		Pending = false;

		return true;
	}

	#endregion

	#region Base class overrides.

	protected override void on_show_start()
	{ 
		base.on_show_start();
		
		if(m_widgets_iap == null)
			m_widgets_iap = SortingHelper.get_sorted_component_list<WidgetProductIAP>(this);

		ProductIAPCurrencyPremium[] products = MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremiumOnSale;
		int starting_index = MonoBehaviourSingleton<ProductManager>.Instance.num_purchases<ProductIAPCurrencyPremium>() == 0 ? 0 : (products.Length - m_widgets_iap.Length);

		foreach(WidgetProductIAP widget_iap in m_widgets_iap)
			widget_iap.populate(products[starting_index++]);

		StartCoroutine(timer_coroutine());
    }

    protected override void fetch_seconds()
	{
		m_seconds = SaleCurrencyPremiumBase.TimeRemainingSeconds;
	}

	#endregion
}
