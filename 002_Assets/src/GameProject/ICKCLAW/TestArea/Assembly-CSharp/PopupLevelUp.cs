/*
 * Level-up popup that first plays a level reveal and, when the level face is clicked, flips to a
 * reward view and plays either a claw choreography toward the HUD claw button or the reward
 * widget's flyoffs. Both steps run as coroutines that keep input disabled until their timing ends.
 * The reward for the player's current level decides the reward shown, the animation played and the
 * feed post text. Showing depends on a static Pending flag and on no screen, popup, tutorial or
 * prize line completion choreography being active.
 */
using UnityEngine;
using System.Collections;

public class PopupLevelUp : PopupBase
{
	[SerializeField]
	private Animation				m_animation = null;
	[SerializeField]
	private Choreography			m_choreography_claw = null;
	[SerializeField]
	private Transform				m_transform_button_claw = null;
	[SerializeField]
	private GameObject				m_display_free_currency_limited_unlocked = null;
	[SerializeField]
	private GameObject				m_display_free_currency_premium_unlocked = null;
	[SerializeField]
	private GameObject				m_display_level = null;
	[SerializeField]
	private GameObject				m_display_reward = null;
	[SerializeField]
	private GameObject				m_button_dismiss = null;
	[SerializeField]
	private GameObject				m_button_okay = null;
	[SerializeField]
	private GameObject				m_button_share = null;
	[SerializeField]
	private Transform				m_anchor_widget_reward = null;
	[SerializeField]
	private UITweener				m_tween_flip = null;
	[SerializeField]
	private UITweener				m_tween_slam = null;
	[SerializeField]
	private UILabel					m_label_level = null;
	[SerializeField]
	private UILabel					m_label_reward_value = null;
	[SerializeField]
	private float					m_display_deley = 0.0f;
	[SerializeField]
	private float					m_click_deley = 0.0f;

	private WidgetRewardIcon		m_widget_reward = null;

	/// <summary>
	/// show_if_pending clears this only after showing, so a blocked call keeps it set for a later
	/// try.
	/// </summary>
	public static bool Pending { get; set; }

	//==================================================================================
	//==================================================================================
	public static bool show_if_pending()
	{
		// don't show if...
		if(!PopupLevelUp.Pending || 
			 MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() ||
			 MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			 MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		// The popup also waits while the prize line toast's completion choreography plays.
		if(UIManager.Toaster.ToastPrizeLine.IsCompleteChoreographyActive)
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelUp>().show();
		PopupLevelUp.Pending = false;
		return true;
	}

	//==================================================================================
	//==================================================================================
	public void on_share_click()
	{
		dismiss();
		try_post_to_feed();
	}

	//==================================================================================
	//==================================================================================
	protected override void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
	{
		// unlock machine fb post
		RewardLevelUnlockMachine rew_level_unlock_machine = MonoBehaviourSingleton<LevelRewardManager>.Instance.get_reward(MonoBehaviourSingleton<Player>.Instance.Level) as RewardLevelUnlockMachine;
		if(rew_level_unlock_machine != null)
		{
			picture_name = string.Format("Unlock{0}Machine128x128.png", rew_level_unlock_machine.Machine.MachineType.ToString());
			post_name = string.Format("{0} Unlocked", rew_level_unlock_machine.Machine.DisplayName);
			description = string.Format("I just unlocked the {0} machine!", rew_level_unlock_machine.Machine.DisplayName);
			type = FeedPostType.MachineUnlock;
		}
		// level up fb post
		else
		{
			picture_name = "LevelUp128x128.png";
			post_name = "Level Up";
			description = string.Format("I reached Level {0}!", MonoBehaviourSingleton<Player>.Instance.Level);
			type = FeedPostType.MachineUnlock;
		}
		
		base.post_to_feed(picture_name, post_name, description, type);
	}

	//==================================================================================
	//==================================================================================
	public void on_display_level_click()
	{
		StartCoroutine(display_rewards_coroutine());
	}
	
	//==================================================================================
	//==================================================================================
	protected override void on_show_start()
	{
		base.on_show_start();

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.PlayerLevelUp);
		// Music is ducked for the level-up sound and lifted again after that sound's duration.
		MonoBehaviourSingleton<SoundManager>.Instance.duck_music();
		MonoBehaviourSingleton<SoundManager>.Instance.lift_music(MonoBehaviourSingleton<SoundManager>.Instance.get_duration(SoundType.PlayerLevelUp));

		// The reward widget is created once under its anchor and reused on later shows.
		if(m_widget_reward == null)
			m_widget_reward = UIPrefabReferences.instantiate<WidgetRewardIcon>(m_anchor_widget_reward);
		
		// Starts on the level face, with the reward view, its buttons, the claw choreography and
		// the unlock displays hidden.
		swap_displays(true);
		m_label_level.text = MonoBehaviourSingleton<Player>.Instance.Level.ToString();
		m_widget_reward.popuplate(new WidgetRewardIcon.Options()
		{
			reward = MonoBehaviourSingleton<LevelRewardManager>.Instance.get_reward(MonoBehaviourSingleton<Player>.Instance.Level),
			label = m_label_reward_value,
		});

		StartCoroutine(display_level_coroutine());
	}

	//==================================================================================
	//==================================================================================
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		UIManager.HUDBottom.refresh_button_claw();
		UIManager.HUDTop.unpause_all_widgets();
	}

	//==================================================================================
	//==================================================================================
	private IEnumerator display_level_coroutine()
	{
		// disable input on popup
		disable_input(this);
		// The slam object stays inactive until m_display_deley has passed; then both tweens
		// restart from the beginning and only the slam plays forward.
		NGUITools.SetActive(m_tween_slam, false);
		// play the animation
		m_animation.Rewind();
		m_animation.Play();

		yield return new WaitForSeconds(m_display_deley);
		NGUITools.SetActive(m_tween_slam, true);
		m_tween_flip.ResetToBeginning();
		m_tween_slam.ResetToBeginning();
		m_tween_slam.PlayForward();

		// Input comes back only after m_click_deley more, so the level face can't be clicked
		// before the slam has started.
		yield return new WaitForSeconds(m_click_deley);
		// enable input on popup
		enable_input(this);
	}

	//==================================================================================
	//==================================================================================
	private IEnumerator display_rewards_coroutine()
	{
		// disable input on popup
		disable_input(this);

		m_tween_flip.ResetToBeginning();
		m_tween_flip.PlayForward();
		// Displays swap halfway through the flip, e.g. a 0.4 s flip swaps at 0.2 s and continues
		// for another 0.2 s, so the change happens mid-turn.
		yield return new WaitForSeconds(m_tween_flip.duration * 0.5f);
		swap_displays(false);
		yield return new WaitForSeconds(m_tween_flip.duration * 0.5f);

		// if we were given a claw capsule, play the claw choreography, if not play the reward flyoffs
		float duration = 0.0f;
		RewardLevelUnlockCapsule reward = MonoBehaviourSingleton<LevelRewardManager>.Instance.get_reward(MonoBehaviourSingleton<Player>.Instance.Level) as RewardLevelUnlockCapsule;
		// Only a claw capsule plays the claw choreography; every other reward, including other
		// capsule types, plays the widget's flyoffs.
		if(reward != null && reward.CapsuleType == CapsuleType.Claw)
		{
			duration = play_claw_choreography();
		}
		else
		{
			duration = m_widget_reward.show_flyoffs();
		}

		// Input stays off for whichever duration the chosen animation returned.
		yield return new WaitForSeconds(duration);
		enable_input(this);
	}
	
	//==================================================================================
	//==================================================================================
	private void swap_displays(bool show_level)
	{
		// The claw choreography and both unlock displays are hidden on every call, and the level
		// and reward views are always opposites. On the reward side, below the ShareLeveUp level
		// only Okay shows; at or above it Dismiss and Share show, e.g. with a share level of 5,
		// level 4 gets Okay and level 5 gets Dismiss and Share.
		NGUITools.SetActive(m_choreography_claw, false);
		NGUITools.SetActive(m_display_free_currency_limited_unlocked, false);
		NGUITools.SetActive(m_display_free_currency_premium_unlocked, false);
		NGUITools.SetActive(m_display_level, show_level);
		NGUITools.SetActive(m_display_reward, !show_level);
		NGUITools.SetActive(m_button_okay, !show_level && MonoBehaviourSingleton<Player>.Instance.Level < MonoBehaviourSingleton<SocialManager>.Instance.ShareLeveUp);
		NGUITools.SetActive(m_button_dismiss, !show_level && MonoBehaviourSingleton<Player>.Instance.Level >= MonoBehaviourSingleton<SocialManager>.Instance.ShareLeveUp);
		NGUITools.SetActive(m_button_share, !show_level && MonoBehaviourSingleton<Player>.Instance.Level >= MonoBehaviourSingleton<SocialManager>.Instance.ShareLeveUp);
	}

	//==================================================================================
	//==================================================================================
	private float play_claw_choreography()
	{
		// activate the choreography
		NGUITools.SetActive(m_choreography_claw, true);
		// Moves the path's end target onto the HUD claw button's position so the choreography ends
		// where that button sits.
		m_transform_button_claw.position = UIManager.HUDBottom.TransformClaws.position;

		// create and play the options
		Choreography.Options options = new Choreography.Options()
		{
			bezier_options = new BezierPath.Options()
			{
				end = m_transform_button_claw,
			}
		};
		m_choreography_claw.play(options);
		
		// refresh the button claw, and calculate the duration
		float duration = m_choreography_claw.calculate_duration(options);
		// The HUD claw button is refreshed once the choreography's duration has passed, and the
		// same value is returned so the reward coroutine keeps input off until then.
		GameHelper.wait_to_call(this, UIManager.HUDBottom.refresh_button_claw, duration);

		// return the duration for the corotuine to wait
		return duration;
	}
}
