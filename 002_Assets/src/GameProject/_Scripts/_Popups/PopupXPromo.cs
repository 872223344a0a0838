/*
 * Shows a cross-promotion popup once when a request is pending, the promotion is ready and no
 * popup or tutorial is active. Accepting dismisses it and redirects to the promotion's target;
 * declining or navigating back only dismisses.
 */
using UnityEngine;

public class PopupXPromo : PopupBase
{
	public static bool Pending { get; set; }

	[SerializeField] private UITexture m_display_image;

	public static bool show_if_pending()
	{
		if(!Pending || !CrossPromo.IsCrossPromotionReady || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active()) return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupXPromo>().show();

		// Pending is cleared only after a successful show, so a blocked attempt keeps it set for a
		// later call.
		Pending = false;

		return true;
	}

	public void on_request_click()
	{
		dismiss();
		CrossPromo.redirect_to_target_url("poptart");
	}

	public void on_decline_click()
	{
		dismiss();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		Texture texture = null;

		// If no texture was downloaded under this key, texture stays null and the image is
		// cleared.
		CrossPromo.DownloadedTextures.TryGetValue("poptart", out texture);
		m_display_image.mainTexture = texture;
		m_display_image.MakePixelPerfect();
	}

	public override bool navigate_backwards()
	{
		if(base.navigate_backwards())
		{
			on_decline_click();
			return true;
		}

		return false;
	}
}
