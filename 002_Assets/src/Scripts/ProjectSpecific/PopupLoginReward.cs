/*
 * Shows the daily login reward popup when a pending flag is set and no other popup, tutorial or
 * non-machine screen is up. It fills one icon per LoginRewardManager slot and marks earlier
 * collected slots as done. Once the show tweens end, it animates the most recent collected slot
 * with input disabled. If that slot is the last one, the slots are reset and the icons refilled
 * with a staggered scale animation before input returns. Awake builds the widget and particle
 * arrays that showing and dismissing rely on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupLoginReward : PopupBase
{
	[SerializeField] private ParticleSystem m_confetti;
	[SerializeField] private UILabel m_mesage;
	[SerializeField] private Transform m_display_today;
	[SerializeField] private Transform m_display_tomorrow;

	[SerializeField] private float m_repopulate_delay;
	[SerializeField] private float m_icon_alpha;

	private WidgetRewardIcon[] m_widgets_reward;
	private WidgetComplete[] m_widgets_complete;

	private int m_complete_index;

	public static bool Pending { get; set; }

	//////////////
	// STATICS //
	//////////////
	public static bool show_if_pending()
	{
		// if no pending show, don't show
		if (Pending == false)
		{
			return false;
		}

		// don't show if another popup is active
		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() == true)
		{
			return false;
		}

		// don't show if tutorial is active
		if (MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() == true)
		{
			return false;
		}

		// don't show if screen we're not in the cards (loader during issue collection)
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() == true && MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>() == false)
		{
			return false;
		}

		// show popup
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLoginReward>().show();
		// The flag is cleared only after a successful show, so a call that was blocked leaves it
		// set for a later attempt.
		Pending = false;
		return true;
	}

	public void on_share_click()
	{
		// The popup is dismissed first, and then the feed post is attempted for the slot recorded
		// when it was shown.
		dismiss();
		try_post_to_feed();
	}

	//////////////////////////
	// OVERRIDES / OVERLOADS //
	//////////////////////////
	protected override void on_show_start()
	{
		base.on_show_start();

		// populate widgets
		for (int i = 0; i < m_widgets_reward.Length; ++i)
		{
			m_widgets_reward[i].popuplate(new WidgetRewardIcon.Options()
			{ 
				reward = MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots[i].Reward,
				verbose = (i == m_widgets_reward.Length - 1)
			});

			NGUITools.SetActive(m_widgets_complete[i], false);
		}

		// find first complete
		m_complete_index = -1;
		// Scanning from the last slot down makes the first completed slot found the highest index.
		// That slot gets the delayed flyoff, and any lower completed slots are faded and marked at
		// once; for example, with slots 0 to 2 complete, slot 2 animates while 0 and 1 appear
		// already done.
		for (int i = m_widgets_complete.Length - 1; i >= 0; --i)
		{
			LoginRewardSlot slot = MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots[i];

			if (slot.IsComplete == true)
			{
				if (m_complete_index == -1)
				{
					// The flyoff is delayed by the show tween duration so it starts after the
					// popup has finished appearing.
					GameHelper.wait_to_call(this, show_flyoffs, UIHelper.get_tween_duration(m_show_tweens));
					m_complete_index = i;

					disable_input(this);
				}
				else
				{
					m_widgets_reward[i].set_alpha(m_icon_alpha, 0);
					m_widgets_complete[i].play(true);
				}
			}
		}	

		// show today & tommorow
		NGUITools.SetActive(m_display_today, m_complete_index >= 0 && m_complete_index < m_widgets_reward.Length - 1);
		// The tomorrow marker stays visible whenever a slot exists after the latest completed one,
		// including when none are complete (index -1).
		NGUITools.SetActive(m_display_tomorrow, m_complete_index < m_widgets_reward.Length - 1);

		if (m_complete_index >= 0)
		{
			m_display_today.position = new Vector3(m_widgets_reward[m_complete_index].transform.position.x, m_display_today.position.y);
		}

		// fireworks on final slot
		if (m_complete_index == m_widgets_reward.Length - 1)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.JackpotWin);
			foreach (ParticleSystem system in m_particle_systems)
			{
				system.gameObject.SetActive(true);
				system.Play();
			}
		}
		else
		{
			// This branch also runs when the index is -1, which places the tomorrow marker over
			// slot 0; the y value is taken from the today marker so both sit at the same height.
			m_display_tomorrow.position = new Vector3(m_widgets_reward[m_complete_index + 1].transform.position.x, m_display_today.position.y);
		}

		// share
		if (m_complete_index >= 0)
		{
			// The message is only assigned when a slot is complete; otherwise the label is not
			// touched here.
			m_mesage.text = string.Format("{0}\nShare your achievement with your friends!", StringDefinitions.build_you_won(MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots[m_complete_index].Reward));
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// stop particle system
		foreach (ParticleSystem system in m_particle_systems)
		{
			system.gameObject.SetActive(false);
		}
	}

	protected override void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
	{
		// The incoming description is replaced with text built from the reward of the slot
		// recorded at show time.
		description = string.Format("I collected {0} for playing today!", StringDefinitions.build_description(MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots[m_complete_index].Reward));
		base.post_to_feed("LevelUp128x128.png", "Loyalty Bonus", description, FeedPostType.LoginReward);
	}

	///////////
	// LOGIC //
	///////////
	private IEnumerator repopulate_coroutine()
	{
		// animate out
		for (int i = 0; i < m_widgets_reward.Length; ++i)
		{
			NGUITools.SetActive(m_widgets_complete[i], false);
			// Each shrink lasts twice the stagger delay, so the tweens overlap; with a delay of
			// 0.1, each icon shrinks over 0.2 s while the next one starts 0.1 s later.
			TweenScale.Begin(m_widgets_reward[i].gameObject, m_repopulate_delay * 2, Vector3.zero);
			yield return new WaitForSeconds(m_repopulate_delay);
		}

		// reset
		MonoBehaviourSingleton<LoginRewardManager>.Instance.reset_slots();
		yield return new WaitForSeconds(m_repopulate_delay);

		// animate in
		for (int i = 0; i < m_widgets_reward.Length; ++i)
		{
			// Widgets are refilled after reset_slots so the icons show the rewards of the new
			// cycle.
			m_widgets_reward[i].popuplate(new WidgetRewardIcon.Options()
			{ 
				reward = MonoBehaviourSingleton<LoginRewardManager>.Instance.LoginRewardSlots[i].Reward,
				verbose = (i == m_widgets_reward.Length - 1)
			});

			TweenScale.Begin(m_widgets_reward[i].gameObject, m_repopulate_delay * 2, Vector3.one);
			yield return new WaitForSeconds(m_repopulate_delay);
		}

		// stop party
		foreach (ParticleSystem system in m_particle_systems)
		{
			system.Stop();
		}

		// display tomorrow
		NGUITools.SetActive(m_display_tomorrow, true);

		// After a reset the cycle starts again, so the tomorrow marker moves to slot 0.
		m_display_tomorrow.position = new Vector3(m_widgets_reward[0].transform.position.x, m_display_today.position.y);

		enable_input(this);
	}

	private void show_flyoffs()
	{
		m_widgets_reward[m_complete_index].set_alpha(m_icon_alpha, 1f);
		m_widgets_complete[m_complete_index].play(false);
		// The returned flyoff duration decides when input is restored or the reset begins.
		float duration = m_widgets_reward[m_complete_index].show_flyoffs();

		GameHelper.wait_to_call(this, on_flyoffs_complete, duration);
	}

	private void on_flyoffs_complete()
	{
		// repopulate
		if (m_complete_index == m_widgets_reward.Length - 1)
		{
			// Only collecting the final slot triggers the reset; in that case the coroutine
			// re-enables input at its end.
			StartCoroutine(repopulate_coroutine());
		}
		else
		{ // or enable input
			enable_input(this);
		}
	}

	/////////////////
	// MONOBEHAVIR //
	/////////////////
	protected override void Awake()
	{
		base.Awake();

		// The sorted order sets the index mapping, so widget i shows LoginRewardSlots[i] in every
		// loop of this class.
		m_widgets_reward = SortingHelper.get_sorted_component_list<WidgetRewardIcon>(this);

		m_widgets_complete = new WidgetComplete[m_widgets_reward.Length];
		for (int i = 0; i < m_widgets_reward.Length; ++i)
		{
			// Inactive children are included, and the first WidgetComplete found under each icon
			// is used.
			m_widgets_complete[i] = m_widgets_reward[i].GetComponentsInChildren<WidgetComplete>(true)[0];
		}

		// particles stuff
		m_particle_systems = m_confetti.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem system in m_particle_systems)
		{
			// Particles start hidden; showing enables them only for the final slot, and dismissing
			// hides them again.
			system.gameObject.SetActive(false);
		}
	}
}
