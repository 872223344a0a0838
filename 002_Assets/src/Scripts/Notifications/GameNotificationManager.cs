using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameNotificationManager : MonoBehaviourSingleton<GameNotificationManager>
{
  #region Fields/Properties

  [SerializeField]
  private int m_blackout_period_start_hour;
  [SerializeField]
  private int m_blackout_period_end_hour;
  private List<GameNotificationBase> m_notifications;
  private bool m_updated = false;
  
  // Maps resource type to amount earned by player while app is in background
  private Dictionary<PlayerResourceType, int> m_rewards_earned = new Dictionary<PlayerResourceType, int>();
  
  #endregion

  #region Event Handling

  public static Action<GameNotificationBase> on_game_notification_processed_event = null;

  #endregion

  public void update_notification_fire_times()
  {
    // Avoid clobbering other functions that don't expect fire times to be adjusted
    if (m_updated)
    {
      return;
    }

    List<GameNotificationBase> schedulable_notifications = m_notifications.FindAll(x => x.Schedulable && x.OriginalFireTime > DateTime.Now);
    schedulable_notifications.ForEach(x => x.FireTime = x.OriginalFireTime);
    schedulable_notifications.Sort((x, y) => { return x.FireTime.CompareTo(y.FireTime); });

    bool final_fire_times_are_updated = false;
    do
    {
      // Get map of day of month to list of notifications
      Dictionary<int, List<GameNotificationBase>> day_of_month_to_notification_map = new Dictionary<int, List<GameNotificationBase>>();
      foreach (GameNotificationBase notification in schedulable_notifications)
      {
        if (!day_of_month_to_notification_map.ContainsKey(notification.FireTime.Day))
        {
          day_of_month_to_notification_map[notification.FireTime.Day] = new List<GameNotificationBase>();
        }
        day_of_month_to_notification_map[notification.FireTime.Day].Add(notification);
      }

      final_fire_times_are_updated = false;
      bool fire_times_changed = false;
      List<int> sorted_fire_time_day_list = null;
      do
      {
        fire_times_changed = false;
        sorted_fire_time_day_list = day_of_month_to_notification_map.Keys.ToList();
        sorted_fire_time_day_list.Sort((x, y) => { return x.CompareTo(y); });
        for (int i = 0; i < sorted_fire_time_day_list.Count; i++)
        {
          List<GameNotificationBase> day_notifications = day_of_month_to_notification_map[sorted_fire_time_day_list[i]];
          day_notifications.Sort((x, y) => { return x.FireTime.CompareTo(y.FireTime); });

          if (day_notifications.Count > ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value)
          {
            for (int j = day_notifications.Count - 1; j >= ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value; j--)
            {
              // Move this notification to the next day
              DateTime next_day_date_time = day_notifications[j].FireTime.AddDays(1);
              int next_day = next_day_date_time.Day;
              if (!day_of_month_to_notification_map.ContainsKey(next_day))
              {
                day_of_month_to_notification_map[next_day] = new List<GameNotificationBase>();
                fire_times_changed = true;
              }

              day_notifications[j].FireTime = new DateTime(next_day_date_time.Year, next_day_date_time.Month, next_day_date_time.Day, m_blackout_period_end_hour, 0, 0, 0, next_day_date_time.Kind);
              day_of_month_to_notification_map[next_day].Add(day_notifications[j]);
              day_notifications.RemoveAt(j);
              day_of_month_to_notification_map[sorted_fire_time_day_list[i]] = day_notifications;
            }
          }
        }
      }
      while (fire_times_changed);

      bool min_time_between_changed = false;
      sorted_fire_time_day_list = day_of_month_to_notification_map.Keys.ToList();
      sorted_fire_time_day_list.Sort((x, y) => { return x.CompareTo(y); });
      do
      {
        min_time_between_changed = false;
        foreach (int day in sorted_fire_time_day_list)
        {
          List<GameNotificationBase> day_notifications = day_of_month_to_notification_map[day];
          day_notifications.Sort((x, y) => { return x.FireTime.CompareTo(y.FireTime); });

          for (int i = 1; i < day_notifications.Count; i++)
          {
            GameNotificationBase obj_one = day_notifications[i];
            GameNotificationBase obj_two = day_notifications[i - 1];
            if (obj_one.FireTime == obj_two.FireTime)
            {
              // Delay the priority notification so it fires later during the day
              if (obj_one.NotificationType < obj_two.NotificationType)
              {
                obj_two.FireTime = obj_two.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
              }
              else
              {
                obj_one.FireTime = obj_one.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
              }
              min_time_between_changed = true;
            }
            else if (obj_one.FireTime <= obj_two.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value))
            {
              // Delay the priority notification so it fires at least the min time later in the day
              obj_one.FireTime = obj_two.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
            }
          }
        }
      }
      while (min_time_between_changed);

      foreach (int day in sorted_fire_time_day_list)
      {
        List<GameNotificationBase> day_notifications = day_of_month_to_notification_map[day];
        foreach (GameNotificationBase notif in day_notifications)
        {
          // This sets the actual fire times that the notification will schedule for. 
          // May not match the original fire time calculated by notification object.
          if (is_in_blackout_period(notif.FireTime))
          {
            notif.FireTime = clamp_around_blackout_period(notif.FireTime);
            final_fire_times_are_updated = true;
          }
        }
      }
    }
    while (final_fire_times_are_updated);
    m_updated = true;
    GameHelper.wait_to_call(this, () => { m_updated = false; }, 0, false);

    // Log
    if (Debug.isDebugBuild)
    {
      m_notifications.Sort((x, y) => { return x.FireTime.CompareTo(y.FireTime); });
      string log = m_notifications.Count + " Notifications Setup on " + DateTime.Now;
      foreach (GameNotificationBase notif in m_notifications)
      {
        log += "\n" + notif.NotificationType.ToString() + ",  Schedulable: " + notif.Schedulable + (notif.Schedulable ? " , FireTime: " + notif.FireTime + " , OriginalFireTime: " + notif.OriginalFireTime : System.String.Empty);
      }
    }
  }

  public GameNotificationBase get_notification(NotificationType type, bool update_fire_times = false)
  {
    if (update_fire_times)
    {
      update_notification_fire_times();
    }

    return m_notifications.FirstOrDefault(x => x.NotificationType == type);
  }

  public void process_notification(NotificationType type, Hashtable custom_data)
  {
    GameNotificationBase notif = get_notification(type);
    // Rewards aren't processed until the player returns.  Track each reward type and only give out the highest one.  Otherwise you could
    // have a reward for 100 capsules and one for a boost and the player would only get the boost (since it would overwrite the capsule reward).
    if (notif.Reward.ResourceType != PlayerResourceType.Invalid && notif.Reward.ChangeAmount > 0)
    {
      int amount_of_type = 0;
      if (m_rewards_earned.TryGetValue(notif.Reward.ResourceType, out amount_of_type))
      {
        // Already have a reward of this type, give the higher amount
        if (notif.Reward.ChangeAmount > amount_of_type)
        {
          m_rewards_earned[notif.Reward.ResourceType] = notif.Reward.ChangeAmount;
        }
      }
      else
      {
        // Store rewards
        m_rewards_earned[notif.Reward.ResourceType] = notif.Reward.ChangeAmount;
      }
    }

    if (on_game_notification_processed_event != null)
    {
      on_game_notification_processed_event(notif);
    }

    // Consume rewards accumulated from all processed notifications
    StartCoroutine(consume_rewards_coroutine());
  }

  private IEnumerator consume_rewards_coroutine()
  {
    yield return new WaitForFixedUpdate();
    foreach (var reward_kvp in m_rewards_earned)
    {
      MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(reward_kvp.Key, reward_kvp.Value, PlayerResourceSource.Notifications);
    }
    m_rewards_earned.Clear();
  }

  private bool is_in_blackout_period(DateTime date)
  {
    return date.Hour >= m_blackout_period_start_hour || date.Hour < m_blackout_period_end_hour;
  }

  private DateTime clamp_around_blackout_period(DateTime date)
  {
    if (is_in_blackout_period(date))
    {
      DateTime new_date = new DateTime(date.Year, date.Month, date.Day, m_blackout_period_end_hour, 0, 0, 0, date.Kind);
      // Now in a middle time slot or early morning. Push the notification to a later time.
      if (new_date < date)
      {
        new_date = new_date.AddDays(1);
      }
      return new_date;
    }
    return date;
  }

  #region Monobehaviour

  void Awake()
  {
    MonoBehaviourSingleton<GameNotificationManager>.Instance = this;
    m_notifications = new List<GameNotificationBase>(GetComponentsInChildren<GameNotificationBase>());
  }

  #endregion
}
