/*
 * Shows friend-bonus progress with one slider per bonus tier, of which only the current tier's is
 * active, filled by the share of that tier's friend requirement already viewed. The viewed friend
 * count is saved, and when the social manager reports more friends than that, a coroutine animates
 * the slider, adds the friends it covered, and on a completed tier flies currency into the collect
 * widget before refreshing again. refresh, calculate_visible_tier and calculate_progress all share
 * m_visible_tier, so the tier must be chosen before any progress is computed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupFacebookInvite : PopupBase
{
	/// <summary>
	/// Number of currency flyoffs played when the matching tier is completed.
	/// </summary>
	private readonly Dictionary<FacebookFriendBonusTier, int> FLYOFFS_PER_TIER = new Dictionary<FacebookFriendBonusTier, int>()
	{
		{ FacebookFriendBonusTier.Zero,		2 },
		{ FacebookFriendBonusTier.One,		4 },
		{ FacebookFriendBonusTier.Two,		6 },
		{ FacebookFriendBonusTier.Three,	8 }
	};

	private const string	NUM_FRIENDS_VIEWED_SAVE_KEY = "PopupFacebook::NumFriendsViewed";
	/// <summary>
	/// The friend sprite is shown only while the visible slider is above 0.2, so it does not cover
	/// a nearly empty bar.
	/// </summary>
	private const float		SPRITE_FRIEND_PERCENT = 0.2f;

	[SerializeField]
	private GameObject							m_button_invite = null;
	[SerializeField]
	private Transform							m_flyoff_origin = null;
	[SerializeField]
	private UISprite							m_sprite_friend = null;
	[SerializeField]
	private UILabel								m_label_bonus = null;
	[SerializeField]
	private UILabel								m_label_next_bonus = null;
	/// <summary>
	/// Slider value added per second while the fill coroutine runs; a value of 0.5 fills a whole
	/// tier in about two seconds.
	/// </summary>
	[SerializeField]
	private float								m_fill_speed = 0.0f;

	private Dictionary<FacebookFriendBonusTier, UISlider> m_sliders = null;
	private FacebookFriendBonusTier							m_visible_tier = FacebookFriendBonusTier.None;

	private static bool s_pending = false;
	public static bool Pending
	{
		get { return PopupFacebookInvite.s_pending; }
		// Every assignment, including the reset in show_if_pending, also asks the popup manager to
		// show pending popups.
		set { PopupFacebookInvite.s_pending = value; MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups(); }
	}

	public static int NumFriendsViewed
	{
		// Persisted count of friends whose progress was already animated; it defaults to 0 when
		// nothing is saved.
		get { return SaveSystem.get_int(NUM_FRIENDS_VIEWED_SAVE_KEY, 0); }
		set { SaveSystem.set_int(NUM_FRIENDS_VIEWED_SAVE_KEY, value); }
	}

	//==================================================================================
	//==================================================================================
	public static bool show_if_pending()
	{
		// don't show if...
		if(!PopupFacebookInvite.Pending || 
			MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		// The flag is cleared only after showing, so a call blocked by an active popup or tutorial
		// leaves it set for a later try.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInvite>().show();
		PopupFacebookInvite.Pending = false;
		return true;
	}

	//==================================================================================
	//==================================================================================
	public void on_invite_click()
	{
		// With no invites left for the day the popup closes and a generic error message is shown
		// in its place.
		if(MonoBehaviourSingleton<SocialManager>.Instance.InvitesRemaining > 0)
		{
			MonoBehaviourSingleton<SocialManager>.Instance.send_app_invite();
		}
		else
		{
			dismiss();
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "You have sent the max number of invites for today.\n\nSend some more tomorrow!");
		}
	}

	//==================================================================================
	//==================================================================================
	protected override void on_show_start()
	{
		base.on_show_start();
		// Every slider starts at 0 so that only the slider of the tier chosen by refresh shows any
		// value.
		foreach(KeyValuePair<FacebookFriendBonusTier, UISlider> kvp in m_sliders)
			kvp.Value.value = 0.0f;

		// The invite button's visibility follows the AB variable.
		NGUITools.SetActive(m_button_invite, ABVariables.FACEBOOK_INVITE_AVAILABILITY.Value);

		refresh();
	}

	//==================================================================================
	//==================================================================================
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// Closing marks every friend currently reported as viewed, so a later show starts from
		// this count.
		PopupFacebookInvite.NumFriendsViewed = MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount;
	}

	//==================================================================================
	//==================================================================================
	private void refresh()
	{
		calculate_visible_tier();

		// update the visible slider
		m_sliders[m_visible_tier].value = calculate_progress(PopupFacebookInvite.NumFriendsViewed);
		NGUITools.SetActive(m_sprite_friend, m_sliders[m_visible_tier].value > PopupFacebookInvite.SPRITE_FRIEND_PERCENT);

		// update the bonus
		FacebookFriendBonus bonus = MonoBehaviourSingleton<BonusManager>.Instance.get_facebook_friend_bonus(m_visible_tier);
		// Shows the cumulative bonus plus this tier's bonus, e.g. 200 and 100 give "+300", with N0
		// digit grouping.
		m_label_bonus.text = "+" + (bonus.CurrencyLimitedBonusCumulative + bonus.CurrencyLimitedBonusPerTier).ToString("N0");

		// see which text to dispaly for the next bonus
		if(bonus.Tier == FacebookFriendBonusTier.Three &&
			bonus.Progress == 1.0f &&
			PopupFacebookInvite.NumFriendsViewed >= bonus.FriendsRequired + bonus.FriendsPerTier)
		{
			m_label_next_bonus.text = "You've reached the Max Coin Bonus from friends!";
		}
		else if(bonus.FriendsUntilComplete == 0)
		{
			m_label_next_bonus.text = string.Empty;
		}
		else if(bonus.FriendsUntilComplete == 1)
		{
			m_label_next_bonus.text = "Next upgrade with 1 new friend!";
		}
		else
		{
			m_label_next_bonus.text = string.Format("Next upgrade with {0} new friends!", bonus.FriendsUntilComplete.ToString("N0"));
		}

		// start the coroutine to anitmate the progress, and flyoffs
		if(MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount > PopupFacebookInvite.NumFriendsViewed)
		{
			StartCoroutine(progress_fill_coroutine());
		}
	}

	//==================================================================================
	//==================================================================================
	private IEnumerator progress_fill_coroutine()
	{
		disable_input(this);
		// Target is the progress at the full friend count, capped at 1 so one pass never fills
		// past the current tier.
		float target = Mathf.Min(calculate_progress(MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount), 1.0f);
		float delta = target - m_sliders[m_visible_tier].value;
		yield return new WaitForFixedUpdate();
		do
		{
			// The do-while always takes at least one step, and a target of 0 or below ends the
			// loop after that step.
			yield return new WaitForFixedUpdate();
			m_sliders[m_visible_tier].value += Time.deltaTime * m_fill_speed;
			NGUITools.SetActive(m_sprite_friend, m_sliders[m_visible_tier].value > PopupFacebookInvite.SPRITE_FRIEND_PERCENT);
		}
		while(target > 0.0f && m_sliders[m_visible_tier].value < target);
		// Snaps to the exact target, since the last step can overshoot it.
		m_sliders[m_visible_tier].value = target;
		// Converts the slider change back to friends, e.g. 0.4 to 1.0 with 5 friends per tier adds
		// round(0.6 * 5) = 3 viewed friends.
		PopupFacebookInvite.NumFriendsViewed += Mathf.RoundToInt(delta * MonoBehaviourSingleton<BonusManager>.Instance.get_facebook_friend_bonus(m_visible_tier).FriendsPerTier);

		// start the flyoffs if the delta is greater than zero, and the target is 1
		if(delta > 0.0f && target == 1.0f)
		{
			yield return StartCoroutine(flyoff_coroutine());
		}

		enable_input(this);
		refresh();
	}

	//==================================================================================
	//==================================================================================
	private IEnumerator flyoff_coroutine()
	{
		// grab the widget
		WidgetCollect widget = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().WidgetCollect;
		Transform old_parent = widget.transform.parent;
		// The collect widget is moved under the flyoff origin's parent so it sits beside the popup
		// during the flyoffs, and it is moved back at the end.
		UIHelper.reparent(widget, m_flyoff_origin.transform.parent);

		// calculate the different bonus values
		int actual_bonus = PlayerResourceCurrencyLimited.Instance.CollectAmount;
		int friend_bonus = MonoBehaviourSingleton<BonusManager>.Instance.FacebookFriendBonusCurrencyLimited;
		// Removes the full friend bonus from the collect amount and adds back only the tiers up to
		// this one, e.g. 1000 - 300 + 100 = 800, and the target adds this tier's bonus, e.g. 800 +
		// 100 = 900.
		int current_bonus = actual_bonus - friend_bonus + MonoBehaviourSingleton<BonusManager>.Instance.get_facebook_friend_bonus(m_visible_tier).CurrencyLimitedBonusCumulative;
		int target_bonus = current_bonus + MonoBehaviourSingleton<BonusManager>.Instance.get_facebook_friend_bonus(m_visible_tier).CurrencyLimitedBonusPerTier;

		widget.show_info(current_bonus, 0);

		// disable the button while the flyoff is active, the widget will get refreshed once it is done
		UIButton button = widget.GetComponentInChildren<UIButton>();
		if(button != null && button.IsAvailable) button.IsAvailable = false;

		// setup the options for the choreography
		Choreography.Options options = new Choreography.Options()
		{
			bezier_options = new BezierPath.Options()
			{
				start = m_flyoff_origin,
				end = widget.transform,
			}
		};

		// show the flyoffs
		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoffs<FlyoffPopupCurrencyLimited01>(options, FLYOFFS_PER_TIER[m_visible_tier], 0.0f);
		float duration = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffPopupCurrencyLimited01>(1);
		// The widget switches to the new value after one flyoff's duration, then the delay
		// returned by show_flyoffs is waited before restoring it.
		yield return new WaitForSeconds(duration);

		// update the display
		widget.show_info(current_bonus, target_bonus);
		yield return new WaitForSeconds(delay);

		// change the widgets parent to what it was before
		UIHelper.reparent(widget, old_parent);
		widget.refresh();

		if(button != null) button.IsAvailable = true;
	}

	//==================================================================================
	//==================================================================================
	private void calculate_visible_tier()
	{
		// loop through the tiers until we are @ a point where we have maxed out all tiers before the current one, and we havent maxed out the current one
		// make sure to enable the progress bar associated with the tier
		// make all other tiers inactive
		var all_tiers = System.Enum.GetValues(typeof(FacebookFriendBonusTier)) as FacebookFriendBonusTier[];
		// Each candidate tier is stored in m_visible_tier before its progress is checked, because
		// calculate_progress reads that field. The loop stops at the first tier whose saved
		// progress is below 1, at the last tier, or at the first enum value when there are no
		// friends at all.
		foreach(FacebookFriendBonusTier tier in all_tiers)
		{
			m_visible_tier = tier;

			// if they havent viewed any friends then break
			if(MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount == 0)
				break;

			// if this is the last tier then break
			if(m_visible_tier == all_tiers[all_tiers.Length - 1])
				break;

			// the tier has a bonus
			if(calculate_progress(PopupFacebookInvite.NumFriendsViewed) < 1.0f)
				break;
		}

		// enable the visible tier
		foreach(KeyValuePair<FacebookFriendBonusTier, UISlider> kvp in m_sliders)
			NGUITools.SetActive(kvp.Value.transform.parent, kvp.Key == m_visible_tier);
	}

	//==================================================================================
	//==================================================================================
	private float calculate_progress(int num_friends)
	{
		// Subtracts the friends needed by each tier listed before the visible one. With 5 per tier
		// and tier One visible, 7 friends become 2, giving progress 2 / 5 = 0.4.
		foreach(FacebookFriendBonus bonus in MonoBehaviourSingleton<BonusManager>.Instance.FacebookFriendBonuses)
		{
			if(bonus.Tier == m_visible_tier)
				break;

			num_friends -= bonus.FriendsPerTier;
		}

		return (float)num_friends / (float)MonoBehaviourSingleton<BonusManager>.Instance.get_facebook_friend_bonus(m_visible_tier).FriendsPerTier;
	}

	//==================================================================================
	//==================================================================================
	protected override void Awake()
	{
		base.Awake();
		// The first four sorted sliders map to tiers Zero to Three in that order, so the sort
		// order of the sliders decides which bar belongs to which tier.
		UISlider[] sliders = SortingHelper.get_sorted_component_list<UISlider>(this);
		m_sliders = new Dictionary<FacebookFriendBonusTier, UISlider>()
		{
			{ FacebookFriendBonusTier.Zero,		sliders[0] },
			{ FacebookFriendBonusTier.One,		sliders[1] },
			{ FacebookFriendBonusTier.Two,		sliders[2] },
			{ FacebookFriendBonusTier.Three,	sliders[3] }
		};
	}
}
