using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manages the handling of login rewards, and handling of saving the last date the user logged in.
/// </summary>
public class LoginRewardManager : MonoBehaviourSingleton<LoginRewardManager>
{
    /// <summary> Last successful login. </summary>
    private const string LAST_CHECK_IN_DATE_SAVE_KEY                = "LoginRewardManager::LastCheckIn";
    /// <summary> True if we have not received our first login reward. Will be set to false when we do. </summary>
    private const string IS_WAITING_FOR_FIRST_LOGIN_REWARD_SAVE_KEY = "LoginRewardManager::IsWaitingForFirstLoginReward";

    [SerializeField]
    private List<LoginRewardSlot> m_login_reward_slots  = new List<LoginRewardSlot>();
    [SerializeField]
    private int m_min_player_level                      = 0;

    private DateTime m_last_check_in_date = new DateTime();

    /// <summary> Called when a reward is given out </summary>
    public static event Action<LoginRewardSlot> on_login_reward_event;

    public List<LoginRewardSlot> LoginRewardSlots       { get { return m_login_reward_slots; } private set { m_login_reward_slots = value; } }
    public bool IsWaitingForFirstLoginReward            { get { return SaveSystem.get_bool(IS_WAITING_FOR_FIRST_LOGIN_REWARD_SAVE_KEY, false); } set { SaveSystem.set_bool(IS_WAITING_FOR_FIRST_LOGIN_REWARD_SAVE_KEY, value); } }
    public DateTime LastCheckInDate                     { get { return m_last_check_in_date; } }
    
    #region Debug
    /// <summary> Activate the next slot in line (or cycle back to the first one). </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_activate_next_reward()
    {
        if (IsWaitingForFirstLoginReward)
        {
            activate_first_login_reward();
        }
        else
        {
            activate_next_reward();
        }
    }

    /// <summary> Deletes all login reward save data. </summary>
    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_reset_system()
    {
        m_last_check_in_date = new DateTime();

        foreach (LoginRewardSlot slot in LoginRewardSlots)
        {
            slot.IsComplete = false;
            slot.Reward = null;
        }
    }
    #endregion

    /// <summary> Resets each login reward slot. </summary>
    public void reset_slots()
    {
        foreach (LoginRewardSlot slot in LoginRewardSlots)
        {
            slot.IsComplete = false;
            slot.generate_reward();
        }
    }

    /// <summary> Called in MainScene </summary>
    public void on_setup()
    {
        Main.on_login_event += on_login_listener;
    }

    public void load()
    {
        m_last_check_in_date = SaveSystem.get_date(LAST_CHECK_IN_DATE_SAVE_KEY, new DateTime());

        for (int i = 0; i < LoginRewardSlots.Count; i++)
        {
            LoginRewardSlots[i].RewardGenerator.Source = PlayerResourceSource.Login;
            LoginRewardSlots[i].load(get_slot_save_key_prefix(i));
        }

        IsWaitingForFirstLoginReward = LoginRewardSlots.FirstOrDefault(x => x.Reward == null || x.Reward.ResourceType == PlayerResourceType.Invalid) != null;
    }

    /// <summary> Save the login manager and all its slots. </summary>
    public void save()
    {
        SaveSystem.set_date(LAST_CHECK_IN_DATE_SAVE_KEY, m_last_check_in_date);
        
        for (int i = 0; i < LoginRewardSlots.Count; i++)
        {
            LoginRewardSlots[i].save(get_slot_save_key_prefix(i));
        }
    }

    #region Login listener
    private void on_login_listener()
    {
        if (IsWaitingForFirstLoginReward)
        {
            activate_first_login_reward();
            return;
        }

        // DateTime.Day returns day of the month, not day of the week
        DateTime check_in = GameHelperPC2.convert_to_check_in_date(NetworkTime.ProjectedDate);

        // Already checked in (failsafe, Login is only sent every login)
        if (check_in == m_last_check_in_date)
        {
            return;
        }

        // Weird. Consider it a failure
        if (check_in < m_last_check_in_date)
        {
            on_consecutive_login_ended(check_in);
        }
        // Check out last login
        else if (check_in != m_last_check_in_date.AddDays(1))
        {
            on_consecutive_login_ended(check_in);
        }
        // Successful login the last day!
        else
        {
            activate_next_reward();
            m_last_check_in_date = check_in;
        }
    }
    #endregion

    /// <summary> Find the next unactivated slot and activate it. </summary>
    private void activate_next_reward()
    {
        LoginRewardSlot slot = LoginRewardSlots.FirstOrDefault(x => !x.IsComplete);

        // Last one already complete, start new cycle
        if (slot == null)
        {
            reset_slots();
            slot = LoginRewardSlots[0];
        }

        slot.IsComplete = true;
        slot.Reward.activate();
        IsWaitingForFirstLoginReward = false;

        if (on_login_reward_event != null)
        {
            on_login_reward_event(slot);
        }
    }

    /// <summary>
    /// Gives the first reward in the game based on the player's level.
    /// <para> If player's level and global rarity level chance are high
    /// enough, they should get a really good first login reward.
    /// </para>
    /// </summary>
    private void activate_first_login_reward()
    {
        // Not waiting for the reward, or our login date has not been set, or is the first session
        if (!IsWaitingForFirstLoginReward || !NetworkTime.IsLoginDateSet || Main.IsFirstSession || Player.Instance.Level < m_min_player_level)
        {
            return;
        }

        // Make sure have at least some currency before giving reward
        if (!PlayerResourceCurrencyLimited.Instance.CanCollect && Statistics.NumCurrencyLimitedCollected == 0)
        {
            return;
        }

        // First time
        reset_slots();
        activate_next_reward();

        m_last_check_in_date = GameHelperPC2.convert_to_check_in_date(NetworkTime.ProjectedDate);
    }

    /// <summary>
    /// Moves back to the first slot in the cycle, for when a player has missed a day
    /// </summary>
    /// <param name="check_in">The new current check-in date. </param>
    private void on_consecutive_login_ended(DateTime check_in)
    {
        m_last_check_in_date = check_in;

        // Show them the first reward possible
        reset_slots();
        activate_next_reward();
    }

    private string get_slot_save_key_prefix(int index)
    {
        return "LoginRewardManager::Slot[" + index.ToString("00") + "]::";
    }

    private void Awake()
    {
        MonoBehaviourSingleton<LoginRewardManager>.Instance = this;
    }
}
