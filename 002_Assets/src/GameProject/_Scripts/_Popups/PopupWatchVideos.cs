/*
 * Runs a watch-videos-for-premium-currency popup in which each watched video adds points toward a
 * premium currency reward, and a multiplier rises by one per video and decays over time.
 * on_watch_click records the multiplier and hands off to PopupManager for the video redirect. A
 * positive result comes back through on_web_redirect_complete, which re-shows the popup and calls
 * add_points. That starts update_progress_coroutine, which plays flyoffs, fills the sliders, pays
 * rewards and raises the multiplier before calling refresh. refresh rebuilds the display and,
 * above multiplier 1, starts time_out_coroutine on a separate timer object, which steps the
 * multiplier down when it expires.
 */
using System.Collections;
using UnityEngine;

public class PopupWatchVideos : PopupBase
{
	#region Delegates
	/// <summary>
	/// Fired when the watch video button has been clicked.
	/// Used to track button clicks.
	/// </summary>
	public static event System.Action on_button_watch_video_clicked_event;
	#endregion

	private const float DELTA_THRESHOLD = 0.001f;

	[SerializeField] private GameObject m_display_get_started;
	[SerializeField] private GameObject m_display_in_progress;
	[SerializeField] private GameObject m_display_button;
	[SerializeField] private GameObject[] m_displays_multiplier;

	[SerializeField] private UITweener m_impact_tween;
	[SerializeField] private ParticleSystem m_particle_system_slider;
	[SerializeField] private Transform m_flyoff_destination_points;
	[SerializeField] private Transform m_flyoff_destination_points_bonus;
	[SerializeField] private Transform m_flyoff_origin_currency_premium;
	[SerializeField] private UILabel m_label_amount;
	[SerializeField] private UILabel m_label_progress;
	[SerializeField] private UISlider m_slider_points;
	[SerializeField] private UISlider m_slider_bonus;
	[SerializeField] private UISlider m_slider_timer;

	[SerializeField] private float m_flyoff_points_delay = 0f;
	[SerializeField] private float m_speed_slider = 0f;
    [SerializeField] private float m_time_out = 0f;
    [SerializeField] private int m_base_points = 0;
    [SerializeField] private int m_points_per_currency_premium = 0;
    
	private MonoBehaviour m_timer_object = null;
	private float m_remaining_multiplier_time = 0f;
	private int m_pre_request_multiplier = 1;
	private int m_current_multiplier = 1;
	private int m_current_points = 0;

	/// <summary>
	/// Only the sign of points is checked; the gain itself comes from m_base_points and the stored
	/// multiplier.
	/// </summary>
	public override bool on_web_redirect_complete(int points)
	{
		// Handle the case where we didn't get points.
		// Failed to watch video.
		if(points <= 0)
		{
			return false;
		}

		show();
		add_points();
	
		return true;
	}

    #region Events
    public void on_watch_click()
	{
		// Only allow one ad at a time.
		// We don't want to break the ad system.
		if(AdSystem.IsBusy) 
		{
			return;
		}

        // fire the current event
        if (on_button_watch_video_clicked_event != null)
        {
            on_button_watch_video_clicked_event();
        }

		dismiss();
		
		// Captured before the redirect so add_points can restore it, discarding any timer decay
		// that happens while the video plays.
		m_pre_request_multiplier = m_current_multiplier;
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.FreeCurrencyPremium);
	}

	public void on_dismiss_click()
	{
		dismiss();
	}
	#endregion

	protected override void on_show_start()
	{
		base.on_show_start();
		
		refresh();
	}

	private void refresh()
	{
		// Chooses between the get-started and in-progress displays by whether the multiplier is
		// zero.
		NGUITools.SetActive(m_display_get_started, (m_current_multiplier == 0));
		NGUITools.SetActive(m_display_in_progress, (m_current_multiplier != 0));

		var num_to_watch = count_num_to_watch();
		// Any count of 1 or less, including 0 when the points already meet the threshold, shows
		// the singular text.
		m_label_progress.text = (num_to_watch > 1) ? string.Format("{0} videos to go!", num_to_watch.ToString()) : "1 video to go!";
		m_label_amount.text = StringDefinitions.build_string(PlayerResourceType.CurrencyPremium, ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value);

		for(int i = 0; i < m_displays_multiplier.Length; i++)
		{
			NGUITools.SetActive(m_displays_multiplier[i], false);
		}

		// m_current_multiplier is used as an index, so it must stay below
		// m_displays_multiplier.Length; the cap at the end of update_progress_coroutine keeps it
		// there.
		NGUITools.SetActive(m_displays_multiplier[m_current_multiplier], true);

		m_display_button.transform.parent = m_displays_multiplier[m_current_multiplier].transform;
		GameHelper.reset_locals(m_display_button.transform);

		if(m_current_multiplier > 1)
		{
			// Allow clawmachine to calculate the timout.
			m_timer_object.StopAllCoroutines();
			m_timer_object.StartCoroutine(time_out_coroutine());
		}
	}

	/// <summary>
	/// Simulates future videos, each worth the multiplier at that point times m_base_points, with
	/// the multiplier rising after each. Example: threshold 10, base 2, 4 points, multiplier 2
	/// gives 4+4=8, then 8+6=14, so 2 videos.
	/// </summary>
	private int count_num_to_watch()
	{
		int num_videos = 0;
		int temp_points = m_current_points;
		int temp_multiplier = m_current_multiplier;

		while(temp_points < m_points_per_currency_premium)
		{
			temp_points += temp_multiplier * m_base_points;
			num_videos++;
			temp_multiplier++;
		}

		return num_videos;
	}

	private void reset_system()
	{
		m_remaining_multiplier_time = 0f;
		m_pre_request_multiplier = 1;
		m_current_multiplier = 1;
		m_current_points = 0;
		m_slider_points.value = 0f;
		m_slider_bonus.value = 0f;
		m_slider_timer.value = 0f;
	}

	private void add_points()
	{
		// Halts the countdown so the multiplier cannot decay while the gain animates.
		m_timer_object.StopAllCoroutines();
		m_current_multiplier = m_pre_request_multiplier;
		m_current_points += m_current_multiplier * m_base_points;
		m_remaining_multiplier_time = m_time_out;

		StartCoroutine(update_progress_coroutine());
	}

	/// <summary>
	/// Input stays disabled for the whole sequence. The base share and the bonus share are animated
	/// on separate sliders, and either one can cross the reward threshold.
	/// </summary>
	private IEnumerator update_progress_coroutine()
	{
		disable_input(this);

		NGUITools.SetActive(m_slider_timer, false);

		float flyoff_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffPopupPoints>(1);

		StartCoroutine(flyoff_points_coroutine(m_base_points, false));

		yield return new WaitForSeconds(flyoff_duration);

		m_particle_system_slider.Play();

		// Only the base share fills the points slider here. Example: value 0.8, base 3, threshold
		// 10 gives target 1.1 and remainder about 0.1; the slider stops at 1, the reward resets it
		// to 0, and it then fills to 0.1.
		float target = m_slider_points.value + (float)m_base_points / (float)m_points_per_currency_premium;
		float remainder = Mathf.Max(0f, target - 1f);

		yield return StartCoroutine(update_slider_coroutine(m_slider_points, target));

		// Reward the player.
		if(target >= 1f)
		{
			yield return StartCoroutine(reward_coroutine());
			yield return StartCoroutine(update_slider_coroutine(m_slider_points, remainder));
		}
		
		// Bonus is the part of the gain above one multiple of the base. Example: multiplier 3,
		// base 2 gives 4 bonus points and 4 bonus flyoffs.
		int bonus_points = (m_current_multiplier - 1) * m_base_points;

		if(bonus_points > 0)
		{
			// The bonus bar starts where the base fill ended, so it visibly extends past it.
			m_slider_bonus.value = m_slider_points.value;
			StartCoroutine(flyoff_points_coroutine(bonus_points, true));

			yield return new WaitForSeconds(flyoff_duration);

			target = m_slider_points.value + (float)bonus_points / (float)m_points_per_currency_premium;
			remainder = Mathf.Max(0f, target - 1f);

			yield return StartCoroutine(update_slider_coroutine(m_slider_bonus, target));

			// Reward the player.
			if(target >= 1f)
			{
				yield return StartCoroutine(reward_coroutine());
				yield return StartCoroutine(update_slider_coroutine(m_slider_bonus, remainder));
			}

			// The points slider then catches up to the bonus bar so both show the same total.
			yield return StartCoroutine(update_slider_coroutine(m_slider_points, m_slider_bonus.value));
		}

		// Capped at the last multiplier display index, which refresh relies on.
		m_current_multiplier = Mathf.Min(m_current_multiplier + 1, m_displays_multiplier.Length - 1);
		m_particle_system_slider.Stop();

		enable_input(this);

		refresh();
	}

	/// <summary>
	/// Moves the slider up by m_speed_slider per fixed update and never past 1. If the slider is
	/// already at or above the target, it does not move. The impact tween plays only while the
	/// slider fills.
	/// </summary>
	private IEnumerator update_slider_coroutine(UISlider slider, float target)
	{
		target = Mathf.Min(target, 1f);

		m_impact_tween.enabled = true;

		while(slider.value < target)
		{
			yield return new WaitForFixedUpdate();
			slider.value = Mathf.Min(slider.value + m_speed_slider, target);
		}

		m_impact_tween.enabled = false;
	}

	/// <summary>
	/// Sends one flyoff per point, each after m_flyoff_points_delay, from the watch button to the
	/// points or bonus destination.
	/// </summary>
	private IEnumerator flyoff_points_coroutine(int amount, bool bonus)
	{
		int i = 0;

		while(i < amount)
		{
			yield return new WaitForSeconds(m_flyoff_points_delay);

			BezierPath.Options bezier_options = new BezierPath.Options
			{
				start = m_display_button.transform,
				end = (bonus) ? m_flyoff_destination_points_bonus : m_flyoff_destination_points,
				end_moves = true
			};

			Choreography.Options choreography_options = new Choreography.Options
			{
				bezier_options = bezier_options
			};

			if(bonus)
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffPopupPointsBonus>(choreography_options);
			}
			else
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffPopupPoints>(choreography_options);
			}

			i++;
		}
	}

	/// <summary>
	/// Grants the reward first, then waits for the currency flyoff delay before subtracting one
	/// reward's worth of points and emptying both sliders.
	/// </summary>
	private IEnumerator reward_coroutine()
	{
		int amount = ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value;

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, amount, PlayerResourceSource.AdVideo);

		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, amount, 0f, m_flyoff_origin_currency_premium);

		yield return new WaitForSeconds(delay);

		m_current_points -= m_points_per_currency_premium;
		m_slider_points.value = 0f;
		m_slider_bonus.value = 0f;
	}

	private IEnumerator time_out_coroutine()
	{
		NGUITools.SetActive(m_slider_timer, true);

		m_slider_timer.value = 1f;

		while(m_remaining_multiplier_time > 0f)
		{
			m_remaining_multiplier_time -= Time.deltaTime;
			
			// The timer bar shows the fraction of m_time_out left, running from 1 down to 0.
			m_slider_timer.value = m_remaining_multiplier_time / m_time_out;
			
			yield return new WaitForFixedUpdate();
		}

		// Drops one level, never below 1, and refills the time. If the multiplier is still above
		// 1, refresh starts another countdown, so the multiplier keeps stepping down once per
		// timeout.
		m_current_multiplier = Mathf.Max(1, m_current_multiplier - 1);
		m_remaining_multiplier_time = m_time_out;

		NGUITools.SetActive(m_slider_timer, false);
		refresh();
	}

	protected override void Awake()
	{
		base.Awake();

		// Coroutines run on this child of PopupManager, so StopAllCoroutines on it affects only
		// the countdown and never the popup's own progress coroutines.
		m_timer_object = GameHelper.add_child<MonoBehaviour>(MonoBehaviourSingleton<PopupManager>.Instance, "PopupWatchVideos::TimerObject");

		reset_system();
	}
}
