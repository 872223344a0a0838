/*
 * Quits the game after showing a busy display and blocking input. The coroutine waits one fixed
 * update. When signed into Google Play, it waits a second, then polls for a pending transaction
 * for at most m_transaction_timeout seconds before the ad manager shows an interstitial and quits.
 * A cancelled quit hides the display, restores input and dismisses the popup.
 */
using System.Collections;
using UnityEngine;

public class PopupQuit : PopupBase
{
	[SerializeField] GameObject m_display_transaction_in_progress = null;

	[SerializeField] float m_transaction_timeout = 0.0F;

	public void quit()
	{
		NGUITools.SetActive(m_display_transaction_in_progress, true);

		disable_input(this);

		StartCoroutine(quit_coroutine());
	}

	private IEnumerator quit_coroutine()
	{
		// Wait for the popup to turn backon.
		yield return new WaitForFixedUpdate();

        // Check to see if a Google Play transaction is still processing.
        if (GooglePlayGamesProxy.Instance.IsAuthenticated)
        {
            yield return new WaitForSeconds(1.0F);

            // A timeout of 0 skips polling, leaving only the one-second wait.
            float transaction_timeout = m_transaction_timeout;

            while (GooglePlayGamesProxy.Instance.IsTransactionPending && transaction_timeout > 0.0F)
            {
                yield return new WaitForFixedUpdate();

                transaction_timeout -= Time.deltaTime;
            }
        }

        // Show the interstitial.
        MonoBehaviourSingleton<AdManager>.Instance.show_interstitial_and_quit(on_quit_cancelled);
	}

	private void on_quit_cancelled()
	{
		NGUITools.SetActive(m_display_transaction_in_progress, false);

		enable_input(this);

		dismiss();
	}
}
