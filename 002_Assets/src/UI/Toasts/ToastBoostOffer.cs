/*
 * Shows a toast that advertises a boost offer, with its price and boost widget, and times it out.
 * Awake subscribes to the static accept and expire events. After show plays the tweens, the button
 * is enabled and the wait is recomputed. Accepting sends a flyoff toward the HUD and dismisses
 * afterwards; expiry dismisses at once.
 */
using System.Collections;
using UnityEngine;
using System;

public class ToastBoostOffer : ToastBase
{
	[SerializeField] Transform m_widget_attach;
	[SerializeField] UIButton m_button;
	[SerializeField] UILabel m_label_price;

	BoostOffer m_offer;

	public void show(BoostOffer offer)
	{
		m_offer = offer;
		m_remaining_wait = ABVariables.BOOST_OFFER_TOAST_DISPLAY_DURATION.Value;
		m_label_price.text = m_offer.Product.Price.ChangeAmount.ToString("N0");
		UIHelper.attach_widget(BoostManager.Instance.get_boost(m_offer.BoostType).WidgetID, m_widget_attach);

		play_tweens();
	}

	public override void on_click()
	{
		m_offer.view();
	}

	public override void dismiss()
	{
		base.dismiss();
		m_button.IsAvailable = false;
	}

	protected override void on_show_tweens_finished()
	{
		m_button.IsAvailable = true;

		Boost boost = BoostManager.Instance.get_boost(m_offer.BoostType);
		// The wait is capped by the time left on an active boost. Example: offer Duration 10 with
		// 6 seconds of boost left gives 6 - 0.5 = 5.5.
		m_remaining_wait = (boost.IsActive ? Math.Min(m_offer.Duration, boost.TimeRemaining) : m_offer.Duration) - 0.5f;

		StartCoroutine(waiting_coroutine());
	}

	protected override IEnumerator on_wait()
	{
		// Expiry is held off while any screen or popup is open, then fires only if the wait has
		// run out.
		while(ScreenManager.Instance.is_any_active() || PopupManager.Instance.is_any_active())
		{
			yield return new WaitForFixedUpdate();
		}

		if(m_offer != null && m_remaining_wait <= 0.0f)
		{
			m_offer.expire();
		}
	}

	void on_boost_offer_accept_listener(BoostOffer offer)
	{
		if(offer != m_offer)
		{
			return;
		}

		// Stopping the waiting coroutine keeps on_wait from expiring the offer during the flyoff.
		StopAllCoroutines();
		m_button.IsAvailable = false;

		BezierPath.Options bezier_options = new BezierPath.Options();
		bezier_options.start = m_widget_attach;
		bezier_options.end = UIManager.HUDBottom.get_flyoff_destination(m_offer.BoostType);

		Choreography.Options options = new Choreography.Options();
		options.widget_id = BoostManager.Instance.get_boost(m_offer.BoostType).WidgetID;
		options.bezier_options = bezier_options;

		FlyoffToastBoostOffer flyoff = FlyoffManager.Instance.show_flyoff<FlyoffToastBoostOffer>(options);
		// Dismissal waits for the flyoff's computed duration.
		GameHelper.wait_to_call(this, dismiss, flyoff.calculate_duration(options));
	}

	void on_boost_offer_expired_listener(BoostOffer offer)
	{
		if(offer != m_offer)
		{
			return;
		}

		dismiss();
	}

	protected override void Awake()
	{
		base.Awake();
		m_button.IsAvailable = false;
		BoostOffer.on_boost_offer_accepted_event += on_boost_offer_accept_listener;
		BoostOffer.on_boost_offer_expired_event  += on_boost_offer_expired_listener;
	}
}
