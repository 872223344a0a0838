/*
 * Shows a cross-promotion toast with the downloaded "toaster" texture and raises static events
 * when it is shown, clicked and dismissed. The button is turned off in Awake and in dismiss, and
 * turned back on only when the show tweens finish. The inherited wait then starts with a duration
 * taken from an A/B variable. The on_wait override holds that wait while any screen or popup is
 * active.
 */
using UnityEngine;
using System.Collections;

public class ToastCrossPromo : ToastBase
{
	private const float ARBITRARY_DISMISS_DELAY = 1f;

	[SerializeField] private UIButton  m_button;
	[SerializeField] private UITexture m_toast_image;

	public static event System.Action<string> on_cross_promo_toast_shown_event;
	public static event System.Action on_cross_promo_toast_dismissed_event;
	public static event System.Action on_cross_promo_requested_event;

	public void show()
	{
		Texture toaster_texture = null;
		// If no "toaster" entry exists, TryGetValue leaves the texture null, and the image is
		// given a null main texture.
		CrossPromo.DownloadedTextures.TryGetValue("toaster", out toaster_texture);

		m_toast_image.mainTexture = toaster_texture;
		m_toast_image.MakePixelPerfect();

		play_tweens();

		if (on_cross_promo_toast_shown_event != null)
		{
		    on_cross_promo_toast_shown_event(CrossPromo.CampaignName);
		}
	}

	public override void on_click()
	{
        if (on_cross_promo_requested_event != null)
        {
            on_cross_promo_requested_event();
        }

        // The one-second delay keeps the toast on screen briefly after the request event before it
        // dismisses itself.
        GameHelper.wait_to_call(this, dismiss, ARBITRARY_DISMISS_DELAY);
    }

	public override void dismiss()
	{
		base.dismiss();

		// This keeps a dismissed toast from taking clicks until its next show tweens finish.
		m_button.IsAvailable = false;

		if (on_cross_promo_toast_dismissed_event != null)
		{
		    on_cross_promo_toast_dismissed_event();
		}
	}

	override protected void on_show_tweens_finished()
	{
		m_button.IsAvailable = true;

		m_remaining_wait = ABVariables.CROSS_PROMO_TOAST_DISPLAY_DURATION.Value;
		StartCoroutine(waiting_coroutine());
	}

	override protected IEnumerator on_wait()
	{
		while (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() ||
			   MonoBehaviourSingleton<PopupManager>.Instance.is_any_active())
		{
			// The condition is checked again once per fixed-update step.
			yield return new WaitForFixedUpdate();
		}
	}

	override protected void Awake()
	{
		base.Awake();
		m_button.IsAvailable = false;
	}
}
