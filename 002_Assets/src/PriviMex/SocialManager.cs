/*
 * Connects the game to a Facebook wrapper, GCFacebookManager. on_setup subscribes listeners to
 * date changes and to the wrapper's login, friend-load and invite events, then initializes the
 * wrapper. The listeners grant a one-time login reward, keep a never-decreasing count of loaded
 * friends, and spend a daily invite allowance that each date change refills. A feed post pauses
 * the world and adds success and failure handlers, and both lead to on_post_complete, which
 * removes them and unpauses. The friend count is persisted only through save and load, while the
 * reward flag and invite count are written to SaveSystem on every set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialManager : MonoBehaviourSingleton<SocialManager>
{
  public const string PICTURE_NAME_CLAW_MAXED = "MaxClaw128x128.png";
  public const string PICTURE_NAME_JACKPOT = "Jackpot128x128.png";
  public const string PICTURE_NAME_LEVEL_UP = "LevelUp128x128.png";
  public const string PICTURE_NAME_LOGIN_REWARD = "LevelUp128x128.png";
  public const string PICTURE_NAME_MACHINE_COMPLETE = "Complete{0}Machine128x128.png";
  public const string PICTURE_NAME_MACHINE_UNLOCKED = "Unlock{0}Machine128x128.png";
  private const string HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY = "SocialManager:HighestAppUserFriendCount";
  private const string INVITES_REMAINING_SAVE_KEY = "GCFace::InvitesRemaining";
  private const string FACEBOOK_URL_BASE = "http://cdn.clawgame.example/clawgame/facebook/";
  private const string APP_REQUEST_APP_URL = "http://go.onelink.me/ONELINK_APP_ID?pid=Social_Facebook";
  private const string APP_URL_IOS = "https://itunes.apple.com/us/app/prize-claw-2/idAPP_STORE_ID?ls=1&mt=8";
  private const string APP_URL_AMAZON = "http://www.amazon.com/gp/product/AMAZON_PRODUCT_ID";
  private const string APP_URL_GOOGLE = "https://play.google.com/store/apps/details?id=com.example.clawgame";
  private const string MARKET_URL_GOOGLE = "market://details?id=com.example.clawgame";
  private const string GAME_NAME = "Prize Claw 2";
  private const string FACEBOOK_LOGIN_REWARD_SAVE_KEY = "Social::FacebookLoginReward";
  private const string FACEBOOK_SCOPE = "email,user_likes,publish_actions";

  [SerializeField]
  private PlayerResourceChangeData m_facebook_login_reward;
  [SerializeField]
  private int m_share_claw_max_level;
  [SerializeField]
  private int m_share_level_up;

  private int m_highest_app_user_friend_count;

  public static event Action<int> on_highest_app_user_friend_count_changed_event;
  public static event Action<FeedPostType> on_post_to_feed_event;

  /// <summary>
  /// Differs from AppPageURL only in its fallback: builds that are neither iOS nor Amazon get the
  /// market: scheme link instead of the web store page.
  /// </summary>
  public string MarketURL
  {
    get
    {
      if (Platforms.IsiOS)
        return APP_URL_IOS;

      if (Platforms.IsAmazon)
        return APP_URL_AMAZON;

      return MARKET_URL_GOOGLE;
    }
  }

  public string AppPageURL
  {
    get
    {
      if (Platforms.IsiOS)
        return APP_URL_IOS;

      if (Platforms.IsAmazon)
        return APP_URL_AMAZON;

      return APP_URL_GOOGLE;
    }
  }

  public int ShareClawMaxLevel
  {
    get
    {
      return m_share_claw_max_level;
    }
  }

  public int ShareLeveUp
  {
    get
    {
      return m_share_level_up;
    }
  }

  public PlayerResourceChangeData FacebookLoginReward
  {
    get
    {
      return m_facebook_login_reward;
    }
  }

  /// <summary>
  /// Stored straight in SaveSystem, so the flag survives restarts without save being called.
  /// </summary>
  public bool HasCollectedFacebookLoginReward
  {
    get
    {
      return SaveSystem.get_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, false);
    }
    private set
    {
      SaveSystem.set_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, value);
    }
  }

  public int HighestAppUserFriendCount
  {
    get
    {
      return m_highest_app_user_friend_count;
    }
    // The value can only rise. Setting 3 while it holds 5 keeps 5 and fires nothing. Setting 8
    // stores 8 and passes the increase, 3, to the event.
    private set
    {
      int old_count = m_highest_app_user_friend_count;
      m_highest_app_user_friend_count = Mathf.Max(m_highest_app_user_friend_count, value);

      if (old_count != m_highest_app_user_friend_count && on_highest_app_user_friend_count_changed_event != null)
        on_highest_app_user_friend_count_changed_event(m_highest_app_user_friend_count - old_count);
    }
  }

  public int InvitesRemaining
  {
    get
    {
      // Until a value is saved, the daily limit from ABVariables is returned as the default.
      return SaveSystem.get_int(INVITES_REMAINING_SAVE_KEY, ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value);
    }
    private set
    {
      SaveSystem.set_int(INVITES_REMAINING_SAVE_KEY, value);
    }
  }

  /// <summary>
  /// Each call adds another copy of every handler, so this should run only once.
  /// </summary>
  public void on_setup()
  {
    Main.on_date_changed_event += on_date_changed_listener;
    GCFacebookManager.on_login_complete_event += on_login_complete_listener;
    GCFacebookManager.on_friends_loaded_event += on_friends_loaded_listener;
    GCFacebookManager.on_app_invite_completed_event += on_app_invite_completed_listener;
    GCFacebookManager.on_app_invite_failed_event += on_app_invite_failed_listener;

    GCFacebookManager.Instance.initialize();
  }

  public void send_app_invite()
  {
    GCFacebookManager.Instance.show_app_invite_request("Come play Prize Claw 2 with me!", "Invite friends to play Prize Claw 2!", "AppInvite", (Dictionary<string, object>)null);
  }

  /// <summary>
  /// Any null or empty argument makes this a silent no-op: nothing is posted, the world is not
  /// paused and no event fires. The picture name is appended to the URL base, so pass a bare file
  /// name such as a PICTURE_NAME constant, with {0} filled in for the machine ones.
  /// </summary>
  public void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
  {
    if (string.IsNullOrEmpty(picture_name)
        || string.IsNullOrEmpty(post_name)
        || string.IsNullOrEmpty(description))
    {
      return;
    }

    FacebookPostData post_data = new FacebookPostData(post_name, GAME_NAME, description, APP_REQUEST_APP_URL, FACEBOOK_URL_BASE + picture_name);
    GCFacebookManager.Instance.post_to_feed(post_data);

    // The world stays paused until the wrapper reports success or failure. The handlers are added
    // for each post and removed in on_post_complete.
    Main.pause_world(this);
    GCFacebookManager.on_feed_post_failed_event += on_post_to_feed_failed_listener;
    GCFacebookManager.on_feed_post_successful_event += on_post_to_feed_successful_listener;

    if (on_post_to_feed_event != null)
      on_post_to_feed_event(type);
  }

  public void save()
  {
    SaveSystem.set_int(HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY, HighestAppUserFriendCount);
  }

  /// <summary>
  /// Assigns the field directly and bypasses the setter. Loading can therefore lower the value and
  /// never fires the changed event.
  /// </summary>
  public void load()
  {
    m_highest_app_user_friend_count = SaveSystem.get_int(HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY, 0);
  }

  private void on_login_complete_listener()
  {
    if (!HasCollectedFacebookLoginReward)
    {
      // The flag is set before the reward is added.
      HasCollectedFacebookLoginReward = true;
      MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_facebook_login_reward, PlayerResourceSource.Facebook);
    }
  }

  private void on_friends_loaded_listener()
  {
    List<GCFacebookFriend> friends = GCFacebookManager.Instance.Friends;
    // A missing or empty list is ignored. A shorter list than before would change nothing anyway,
    // because the setter only raises the value.
    if (friends == null || friends.Count == 0)
      return;

    HighestAppUserFriendCount = friends.Count;
  }

  private void on_app_invite_completed_listener(List<string> friend_ids, string request_id)
  {
    // Clamped at zero: with 2 remaining and 5 friends invited, the result is 0, not -3.
    InvitesRemaining = Mathf.Max(0, InvitesRemaining - friend_ids.Count);
  }

  private void on_app_invite_failed_listener(string error)
  {

  }

  private void on_date_changed_listener()
  {
    // Replaces the count instead of adding to it, so unused invites do not carry over to the next
    // day.
    InvitesRemaining = ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value;
  }

  private void on_post_to_feed_failed_listener(string error)
  {
    on_post_complete();
  }

  private void on_post_to_feed_successful_listener()
  {
    on_post_complete();
  }

  /// <summary>
  /// Both outcomes end here. pause_world and unpause_world both pass this instance.
  /// </summary>
  private void on_post_complete()
  {
    GCFacebookManager.on_feed_post_failed_event -= on_post_to_feed_failed_listener;
    GCFacebookManager.on_feed_post_successful_event -= on_post_to_feed_successful_listener;

    Main.unpause_world(this);
  }

  private void Awake()
  {
    // Sets the singleton instance that other code reaches through Instance.
    Instance = this;
  }
}
