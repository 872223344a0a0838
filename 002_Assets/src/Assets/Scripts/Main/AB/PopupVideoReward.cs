/*
 * Grants premium currency after a completed web redirect, showing a short randomizer before
 * revealing and paying the amount. The amount is held statically between popups, with -1 meaning
 * none has been rolled; it is rolled on demand, paid in activate_reward and then reset. A
 * persisted award count selects fixed starter amounts first and random amounts after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupVideoReward : PopupBase
{
	private const string REWARD_TEXT = "You won {0} Gems!";

	private const string TIMES_REWARDED_SAVE_KEY = "PopupVideoReward::TimesAwarded";

	private const float REWARD_RANDOMIZER_TIME = 1f;

	[SerializeField]
	private Transform m_flyoff_origin_currency_premium;

	[SerializeField]
	private UILabel m_reward_label;

	[SerializeField]
	private GameObject m_reward_randomizer;

	private bool m_reward_pending;

	private static int s_current_reward_amount = -1;

	private static int[] s_starting_reward_amounts;

	public static bool IsCurrentRewardStarter
	{
		get
		{
			// Starter rewards apply while the saved award count is below the length of the starter
			// list, which is cached on first read for the rest of the run.
			int times_awarded = SaveSystem.get_int("PopupVideoReward::TimesAwarded", 0);
			if (s_starting_reward_amounts == null)
			{
				s_starting_reward_amounts = ABVariables.VIDEO_RANDOM_INITIAL_REWARDS.Value;
			}
			return times_awarded < s_starting_reward_amounts.Length;
		}
	}

	public static int CurrentRewardAmount
	{
		get
		{
			return s_current_reward_amount;
		}
	}

	public static void generate_new_reward_amount()
	{
		if (IsCurrentRewardStarter)
		{
			// With a starter list of {5, 10, 20} and one prior award, the amount is 10.
			s_current_reward_amount = s_starting_reward_amounts[SaveSystem.get_int("PopupVideoReward::TimesAwarded", 0)];
		}
		else if (ABVariables.VIDEO_RANDOM_REWARD_MAX.Value > ABVariables.VIDEO_RANDOM_REWARD_MIN.Value)
		{
			// Unity's integer Range excludes the maximum, so min 5 and max 10 yields 5 to 9.
			s_current_reward_amount = UnityEngine.Random.Range(ABVariables.VIDEO_RANDOM_REWARD_MIN.Value, ABVariables.VIDEO_RANDOM_REWARD_MAX.Value);
		}
		else
		{
			s_current_reward_amount = ABVariables.VIDEO_RANDOM_REWARD_MIN.Value;
		}
	}

	public override bool on_web_redirect_complete(int points)
	{
		if (points <= 0)
		{
			return false;
		}
		if (s_current_reward_amount == -1)
		{
			generate_new_reward_amount();
		}
		// While a reward is pending, dismissal is blocked until the coroutine pays out.
		m_reward_pending = true;
		m_reward_label.text = s_current_reward_amount.ToString();
		show();
		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		StartCoroutine(randomizer_effect());
	}

	public void on_dismiss_click()
	{
		// Resets the label and randomizer so the next showing starts with the randomizer visible.
		if (!m_reward_pending)
		{
			dismiss();
			NGUITools.SetActive(m_reward_label, false);
			NGUITools.SetActive(m_reward_randomizer, true);
		}
	}

	public override bool navigate_backwards()
	{
		if (!m_reward_pending && base.navigate_backwards())
		{
			on_dismiss_click();
			return true;
		}
		return false;
	}

	private IEnumerator randomizer_effect()
	{
		// One second of randomizer, then the label replaces it, and the reward is paid 0.2 seconds
		// later.
		yield return new WaitForSeconds(1f);
		NGUITools.SetActive(m_reward_label, true);
		NGUITools.SetActive(m_reward_randomizer, false);
		yield return new WaitForSeconds(0.2f);
		activate_reward();
	}

	private void activate_reward()
	{
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, s_current_reward_amount, PlayerResourceSource.AdVideoNonGamification);
		MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, s_current_reward_amount, 0f, m_flyoff_origin_currency_premium, 0);
		int times_awarded = SaveSystem.get_int("PopupVideoReward::TimesAwarded", 0);
		// Counting the award advances the starter index for the next roll.
		SaveSystem.set_int("PopupVideoReward::TimesAwarded", times_awarded + 1);
		m_reward_pending = false;
		s_current_reward_amount = -1;
	}
}
