/*
 * Drives a sign-in/sign-out button for Google Play Games. A click signs out when authenticated,
 * signs in otherwise, or reports that a connection is needed. Authentication, sign-out and network
 * events redraw the label from the proxy's current state.
 */
using UnityEngine;

public class WidgetGooglePlayGames : MonoBehaviour
{
	public void on_click()
	{
		if (!NetworkStateManager.isConnected)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
			GooglePlayGamesProxy.Instance.AutomaticAuthentication = false;
		}
		else if (GooglePlayGamesProxy.Instance.IsAuthenticated)
		{
			m_label.text = "Sign in";
			GooglePlayGamesProxy.Instance.sign_out();
		}
		else
		{
			// This interim text stays until an authentication or network event calls refresh,
			// which then shows Sign in or Sign out.
			m_label.text = "Connecting...";
			GooglePlayGamesProxy.Instance.sign_in();
		}
	}

	private void refresh()
	{
		m_label.text = (GooglePlayGamesProxy.Instance.IsAuthenticated ? "Sign out" : "Sign in");
	}

	private void on_social_authenticated_listener(bool success)
	{
		refresh();
	}

	private void on_sign_out_listener()
	{
		refresh();
	}

	private void on_network_connected_listener(bool connected)
	{
		refresh();
	}

	private void OnEnable()
	{
		refresh();
	}

	private void Awake()
	{
		// On Amazon and iOS builds the button is hidden, and the method returns before any event
		// subscriptions are made.
		if (Platforms.IsAmazon || Platforms.IsiOS)
		{
			NGUITools.SetActive(base.gameObject, false);
			return;
		}
		GooglePlayGamesProxy.on_social_authenticated_event += on_social_authenticated_listener;
		GooglePlayGamesProxy.on_sign_out_event += on_sign_out_listener;
		NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
	}

	[SerializeField]
	private UILabel m_label;
}
