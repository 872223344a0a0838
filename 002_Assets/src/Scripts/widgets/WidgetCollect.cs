/*
 * Drives the collect widget for a time-limited currency bonus, switching between info, max, ready,
 * timer and no-connection panels. refresh picks the panel: a pending initial cloud load shows
 * "Connecting..." until it ends and then refreshes again; an elapsed timer shows ready or max
 * depending on whether collecting is allowed; a missing login time or network shows no connection;
 * otherwise a countdown runs and ends in ready or max. refresh runs on enable, on login, on each
 * connection change and after every collect call.
 */
using System.Collections;
using UnityEngine;

public class WidgetCollect : MonoBehaviour
{
	[SerializeField] private GameObject m_display_info;
	[SerializeField] private GameObject m_display_max;
	[SerializeField] private GameObject m_display_no_connection;
	[SerializeField] private GameObject m_display_ready;
	[SerializeField] private GameObject m_display_timer;
	[SerializeField] private UILabel m_label_amount;
	[SerializeField] private UILabel m_label_info_amount;
	[SerializeField] private UILabel m_label_timer;

	public void collect()
	{
		// Flyoffs appear only when the collect call reports success, but the widget is refreshed
		// either way through a zero-delay wait_to_call.
		if(PlayerResourceCurrencyLimited.Instance.collect())
		{
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyLimited>(PlayerResourceCurrencyLimited.Instance.CollectAmount, 0f, transform, true);
		}

		GameHelper.wait_to_call(this, refresh, 0f);
	}

	public void on_max_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Coins", string.Format("You cannot collect your Bonus until you have less than {0} Coins.", PlayerResourceCurrencyLimited.Instance.MaxAmount));
	}

	/// <summary>
	/// With no current bonus the label shows the collectable amount; a larger target counts the
	/// label up from current to target, so (100, 150) counts to 150 while (150, 100) just shows
	/// 150.
	/// </summary>
	public void show_info(int current_bonus = 0, int target_bonus = 0)
	{
		NGUITools.SetActive(m_display_info, true);
		NGUITools.SetActive(m_display_max, false);
		NGUITools.SetActive(m_display_ready, false);
		NGUITools.SetActive(m_display_timer, false);
		NGUITools.SetActive(m_display_no_connection, false);

		if(current_bonus == 0)
		{
			m_label_info_amount.text = PlayerResourceCurrencyLimited.Instance.CollectAmount.ToString("N0");
		}
		else if(target_bonus > current_bonus)
		{
			m_label_info_amount.StartCoroutine(UIHelper.incrememnt_text(m_label_info_amount, current_bonus, target_bonus, 0.1f));
		}
		else
		{
			m_label_info_amount.text = current_bonus.ToString("N0");
		}
	}

	public void refresh()
	{
		// If the screen is no longer active, do not refresh the widget content.
		if(gameObject == null || !gameObject.activeInHierarchy)
		{
			return;
		}

		// Stopping this widget's coroutines first keeps only one connecting or countdown loop
		// alive after each refresh.
		StopAllCoroutines();

		if(GooglePlayGamesProxy.Instance.IsPendingInitialLoad)
		{
			StartCoroutine(connecting_coroutine());
		}
		else if(PlayerResourceCurrencyLimited.Instance.TimeRemaining.TotalSeconds <= 0d)
		{
			if(PlayerResourceCurrencyLimited.Instance.CanCollect)
			{
				show_ready();
			}
			else
			{
				show_at_max();
			}
		}
		else if(!NetworkTime.IsLoginDateSet || !NetworkStateManager.isConnected)
		{
			show_no_connection();
		}
		else
		{
			StartCoroutine(timer_coroutine());
		}
	}

	private void show_no_connection()
	{
		NGUITools.SetActive(m_display_info, false);
		NGUITools.SetActive(m_display_max, false);
		NGUITools.SetActive(m_display_ready, false);
		NGUITools.SetActive(m_display_timer, false);
		NGUITools.SetActive(m_display_no_connection, true);

		m_display_no_connection.animation.Play();
	}

	private void show_ready()
	{
		NGUITools.SetActive(m_display_info, false);
		NGUITools.SetActive(m_display_max, false);
		NGUITools.SetActive(m_display_timer, false);
		NGUITools.SetActive(m_display_ready, true);
		NGUITools.SetActive(m_display_no_connection, false);

		m_display_ready.animation.Play();

		m_label_amount.text = PlayerResourceCurrencyLimited.Instance.CollectAmount.ToString("N0");
	}

	/// <summary>
	/// The max panel is layered over the info panel, which shows the collectable amount.
	/// </summary>
	private void show_at_max()
	{
		show_info();
		NGUITools.SetActive(m_display_max, true);
	}

	private IEnumerator connecting_coroutine()
	{
		NGUITools.SetActive(m_display_info, false);
		NGUITools.SetActive(m_display_max, false);
		NGUITools.SetActive(m_display_ready, false);
		NGUITools.SetActive(m_display_timer, true);
		NGUITools.SetActive(m_display_no_connection, false);

		m_label_timer.text = "Connecting...";

		while(GooglePlayGamesProxy.Instance.IsTransactionPending || GooglePlayGamesProxy.Instance.IsLoadingFile)
		{
			yield return new WaitForSeconds(0.5f);
		}

		// Once pending cloud work ends, refresh chooses the panel again and may start the
		// countdown.
		refresh();
	}

	private IEnumerator timer_coroutine()
	{
		NGUITools.SetActive(m_display_info, false);
		NGUITools.SetActive(m_display_max, false);
		NGUITools.SetActive(m_display_ready, PlayerResourceCurrencyLimited.Instance.TimeRemaining.TotalSeconds == 0d);
		NGUITools.SetActive(m_display_timer, PlayerResourceCurrencyLimited.Instance.TimeRemaining.TotalSeconds > 0d);
		NGUITools.SetActive(m_display_no_connection, false);

		while(PlayerResourceCurrencyLimited.Instance.TimeRemaining.TotalSeconds > 0d)
		{
			string text = StringDefinitions.build_timer(PlayerResourceCurrencyLimited.Instance.TimeRemaining);

			// An empty timer string is shown as "Connecting..." instead of a blank label.
			if(string.IsNullOrEmpty(text))
			{
				text = "Connecting...";
			}

			m_label_timer.text = text;
			yield return new WaitForSeconds(0.5f);
		}

		while(PlayerResourceCurrencyLimited.Instance.TimeRemaining.TotalSeconds > 0d)
		{
			yield return new WaitForFixedUpdate();
		}
		
		if(PlayerResourceCurrencyLimited.Instance.CanCollect)
		{
			show_ready();
		}
		else
		{
			show_at_max();
		}
	}

	private void on_login_listener()
	{
		refresh();
	}

	/// <summary>
	/// The connection flag is not read; any change triggers a full refresh.
	/// </summary>
	private void on_network_connected_listener(bool is_connected)
	{
		refresh();
	}

	#region MonoBehaviour

	private void OnEnable()
	{
		refresh();
	}

	private void OnDestroy()
	{
		Main.on_login_event -= on_login_listener;
		NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;
	}

	/// <summary>
	/// Events are wired in Awake and unwired in OnDestroy, so they stay subscribed while the object
	/// is disabled, and refresh returns early in that case.
	/// </summary>
	private void Awake()
	{
		Main.on_login_event += on_login_listener;
		NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
	}

	#endregion
}
