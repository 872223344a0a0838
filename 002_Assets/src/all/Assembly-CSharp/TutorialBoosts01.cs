/*
 * Runs the second step of the boost tutorial chain, giving the player free premium currency.
 * register subscribes a static listener unless TutorialManager reports has_completed_tutorial for
 * this tutorial and TutorialBoosts04. When TutorialBoosts00 is dismissed, the listener shows this
 * tutorial. On show, the description is filled with the premium price of the MagnetClaw boost.
 * Clicking collect grants that amount, plays a currency flyoff, and dismisses once the flyoff
 * ends, which in turn lets TutorialBoosts02 show.
 */
using UnityEngine;

public class TutorialBoosts01 : TutorialBase
{
	[SerializeField]
	private UILabel m_description;

	[SerializeField]
	private GameObject m_okay_button;

	[SerializeField]
	private Transform m_flyoff_location;

	public static void register()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts01, TutorialBoosts04>())
		{
			return;
		}
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	public void on_collect_click()
	{
		// Hiding the button first stops a second click from granting the currency again.
		m_okay_button.SetActive(false);
		ProductStandardBoost product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		// Falls back to 0 when no MagnetClaw premium product exists, so nothing is granted.
		int price = (!(product != null)) ? 0 : product.Price.ChangeAmount;
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, price, PlayerResourceSource.Tutorial);
		float duration = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, price, 0f, m_flyoff_location);
		GameHelper.wait_to_call(this, delegate
		{
			dismiss();
		}, duration);
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		ProductStandardBoost product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		// The label's authored text is the format string, so it must hold a {0} placeholder for
		// the price.
		m_description.text = string.Format(m_description.text, (!(product == null)) ? product.Price.ChangeAmount.ToString("N0") : "0");
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		// Matches the exact type TutorialBoosts00 only, not subclasses.
		if (!(tutorial.GetType() != typeof(TutorialBoosts00)))
		{
			// Unsubscribing before showing makes this static listener fire only once.
			TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
			MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts01>();
		}
	}
}
