/*
 * Confirmation popup for selling a claw that waits for a primary currency change caused by a claw
 * sale, plays currency flyoffs from a set origin and then dismisses itself. Input stays disabled
 * from that event until the flyoff time has passed.
 */
using UnityEngine;

public class PopupClawSell : PopupConfirmation
{
	[SerializeField]
	private Transform m_flyoff_origin = null;

	//==================================================================================
	//==================================================================================
	protected override void setup_listeners()
	{
		base.setup_listeners();
		// Subscribed in addition to the base listeners, so any resource change reaches the filter
		// below.
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		return;
	}

	//==================================================================================
	//==================================================================================
	private void on_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{

        // Ignores events while the popup is inactive, for other resources, or from any source but
        // a claw sale, so other currency changes never close it.
        if (!gameObject.activeSelf || resource_type != PlayerResourceType.CurrencyPrimary || source != PlayerResourceSource.SellClaw)
			return;

		disable_input(this);
		StopAllCoroutines();
		// The flyoff manager returns how long the flyoffs take, and that value is the delay before
		// on_flyoffs_complete runs.
		float flyoff_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPrimary, delta, 0, m_flyoff_origin.transform);
		GameHelper.wait_to_call(this, on_flyoffs_complete, flyoff_duration, false);
		return;
	}

	//==================================================================================
	//==================================================================================
	private void on_flyoffs_complete()
	{
		// Input is restored before dismissing, which balances the disable_input call made when the
		// sale event arrived.
		enable_input(this);
		dismiss();
		return;
	}
}
