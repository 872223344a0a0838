/*
 * Shows a social-login panel whose child displays (connecting, login, login reward, invite,
 * logout) are switched on and off by refresh() from the login state, an A/B flag and whether the
 * login reward was already collected. Awake subscribes to static login, logout, initialize,
 * network, save-load and resource-change events, and OnDestroy removes them; most handlers, like
 * OnEnable, only call refresh. A CurrencyLimited change from the Facebook source locks input on
 * the machines screen or settings popup and plays flyoffs. After the flyoff delay it refreshes,
 * unlocks input, dismisses all popups and then sets PopupFacebookInvite.Pending.
 */
using UnityEngine;

public class WidgetFacebook : MonoBehaviour
{
	public void on_invite_click()
	{
		// Stops the invite attention animation before opening the invite popup; refresh restarts
		// it only while friends remain unviewed.
		UIHelper.reset(m_display_invite.animation);
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInvite>().show();
	}

	public void on_login_click()
	{
		// Without a connection it shows an error popup and leaves every display as it was.
		if (!NetworkStateManager.isConnected)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
			return;
		}
		// The connecting display stays up until a login complete or failed event calls refresh,
		// which hides it.
		NGUITools.SetActive(m_display_connecting, true);
		NGUITools.SetActive(m_display_login, false);
		NGUITools.SetActive(m_display_login_reward, false);
		GCFacebookManager.Instance.login();
	}

	public void on_logout_click()
	{
		GCFacebookManager.Instance.logout();
	}

	private void refresh()
	{
		NGUITools.SetActive(m_display_connecting, false);
		// Invite appears only when the A/B flag is on and the player is logged in.
		NGUITools.SetActive(m_display_invite, ((ABVariable<bool>)ABVariables.FACEBOOK_INVITE_AVAILABILITY).Value && GCFacebookManager.Instance.IsLoggedIn);
		// While logged out exactly one of login and login-reward is shown: the reward variant
		// until the reward has been collected.
		NGUITools.SetActive(m_display_login, !GCFacebookManager.Instance.IsLoggedIn && MonoBehaviourSingleton<SocialManager>.Instance.HasCollectedFacebookLoginReward);
		NGUITools.SetActive(m_display_login_reward, !GCFacebookManager.Instance.IsLoggedIn && !MonoBehaviourSingleton<SocialManager>.Instance.HasCollectedFacebookLoginReward);
		// The null check lets layouts without an invite display still show logout.
		NGUITools.SetActive(m_display_logout, GCFacebookManager.Instance.IsLoggedIn && (m_display_invite == null || !m_display_invite.activeSelf));
		// N0 adds group separators, so a reward of 1500 reads "+1,500" in cultures that use
		// commas.
		m_label_currency_limited.text = "+" + MonoBehaviourSingleton<SocialManager>.Instance.FacebookLoginReward.ChangeAmount.ToString("N0");
		if (!(m_display_invite == null))
		{
			// With 3 friends viewed and a highest count of 5 the animation plays; at 5 of 5 it is
			// reset.
			if (PopupFacebookInvite.NumFriendsViewed < MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount)
			{
				m_display_invite.animation.Play();
			}
			else
			{
				UIHelper.reset(m_display_invite.animation);
			}
		}
	}

	private void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
	{
		// Changes arriving while the widget is hidden get no flyoffs and lock no input.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (type == PlayerResourceType.CurrencyLimited && source == PlayerResourceSource.Facebook)
		{
			// Stays 0 when neither the machines screen nor the settings popup is active, so the
			// completion runs with no flyoff wait.
			float delay = 0f;
			if (MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>())
			{
				// Input is locked with this widget as the key; on_flyoffs_complete unlocks
				// whichever of the two is active at that later time.
				MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().disable_input(this);
				delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyLimited>(delta, 0f, m_flyoff_origin);
			}
			else if (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupSettings>())
			{
				MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().disable_input(this);
				delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffPopupCurrencyLimited00>(delta, 0f, m_flyoff_origin);
			}
			GameHelper.wait_to_call(this, on_flyoffs_complete, delay);
		}
	}

	private void on_flyoffs_complete()
	{
		refresh();
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>())
		{
			MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().enable_input(this);
		}
		else if (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupSettings>())
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().enable_input(this);
		}
		// Pending is set only in the dismiss callback, after every popup has closed.
		MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all(on_dismiss_all_complete);
	}

	private void on_dismiss_all_complete()
	{
		PopupFacebookInvite.Pending = true;
	}

	private void on_facebook_login_complete_listener()
	{
		// Refresh is skipped while the login-reward display is active; on_login_click hides it, so
		// a login started from that click does refresh.
		if (!m_display_login_reward.gameObject.activeSelf)
		{
			refresh();
		}
	}

	private void on_facebook_login_failed_listener(string error)
	{
		refresh();
	}

	private void on_facebook_logout_complete_listener()
	{
		refresh();
	}

	private void on_initialize_complete_listener()
	{
		refresh();
	}

	/// <summary>
	/// The flag is ignored; refresh rereads the connection state itself.
	/// </summary>
	private void on_network_connected_listener(bool connected)
	{
		refresh();
	}

	private void on_load_game_state_finished_listener(bool success)
	{
		refresh();
	}

	/// <summary>
	/// Rebuilds the displays each time the widget becomes enabled.
	/// </summary>
	private void OnEnable()
	{
		refresh();
	}

	/// <summary>
	/// Subscribing here and removing in OnDestroy keeps handlers attached while disabled; the
	/// events are static, so an unremoved handler would keep calling a destroyed widget.
	/// </summary>
	private void Awake()
	{
		GCFacebookManager.on_login_complete_event += on_facebook_login_complete_listener;
		GCFacebookManager.on_login_failed_event += on_facebook_login_failed_listener;
		GCFacebookManager.on_logout_complete_event += on_facebook_logout_complete_listener;
		GCFacebookManager.on_initialize_complete_event += on_initialize_complete_listener;
		NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
	}

	private void OnDestroy()
	{
		GCFacebookManager.on_login_complete_event -= on_facebook_login_complete_listener;
		GCFacebookManager.on_login_failed_event -= on_facebook_login_failed_listener;
		GCFacebookManager.on_logout_complete_event -= on_facebook_logout_complete_listener;
		GCFacebookManager.on_initialize_complete_event -= on_initialize_complete_listener;
		NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;
		PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
		SaveSystem.on_load_game_state_finished_event -= on_load_game_state_finished_listener;
	}

	[SerializeField]
	private UILabel m_label_currency_limited;

	[SerializeField]
	private GameObject m_display_connecting;

	[SerializeField]
	private GameObject m_display_invite;

	[SerializeField]
	private GameObject m_display_login;

	[SerializeField]
	private GameObject m_display_login_reward;

	[SerializeField]
	private GameObject m_display_logout;

	/// <summary>
	/// Start point for the currency flyoffs.
	/// </summary>
	[SerializeField]
	private Transform m_flyoff_origin;
}
