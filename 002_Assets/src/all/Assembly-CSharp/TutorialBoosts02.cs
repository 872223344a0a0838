/*
 * Runs the step that follows TutorialBoosts01, asking the player to buy the MagnetClaw boost with
 * premium currency. register subscribes a static listener unless the manager reports the tutorial
 * completed. Dismissing TutorialBoosts01 triggers the listener, which shows this tutorial. On show
 * it fills the duration and cost labels and starts listening for purchases. The purchase click
 * finalizes the product, and the resulting purchase event dismisses the tutorial.
 */
using UnityEngine;

public class TutorialBoosts02 : TutorialBase
{
	[SerializeField]
	private UILabel m_label_duration;

	[SerializeField]
	private UILabel m_label_cost;

	public static void register()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts02, TutorialBoosts04>())
		{
			return;
		}
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		// Stays subscribed until a boost purchase arrives, since the listener removes itself only
		// then.
		ProductBase.on_purchased_event += on_product_purchased_listener;
		Boost boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.MagnetClaw);
		float minutes = boost.ActivationDurationIAP / 60f;
		// ActivationDurationIAP is in seconds: 300 gives 5 and "5 Minutes", while 60 gives 1 and
		// "1 Minute".
		m_label_duration.text = string.Format((!(minutes > 1f)) ? "{0} Minute" : "{0} Minutes", minutes.ToString("N0"));
		ProductStandardBoost product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		// Without a product the cost label keeps its authored text.
		if (product != null)
		{
			m_label_cost.text = product.Price.ChangeAmount.ToString("N0");
		}
	}

	public void on_purchase_click()
	{
		ProductStandardBoost product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		product.finalize_purchase();
	}

	private void on_product_purchased_listener(ProductBase product)
	{
		// Any ProductStandardBoost purchase dismisses the tutorial, not only the MagnetClaw one.
		if (product is ProductStandardBoost)
		{
			ProductBase.on_purchased_event -= on_product_purchased_listener;
			dismiss();
		}
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (!(tutorial.GetType() != typeof(TutorialBoosts01)))
		{
			TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts02>();
		}
	}
}
