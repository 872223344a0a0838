// Stand-in for the outside local notification plugin and the phone's notification service. On the app's pause or
// quit, while notifications are on, it asks the game's GameNotificationManager for each notification with updated
// fire times and keeps the schedulable ones still ahead as the phone's pending list (replacing the earlier one),
// logging each; on resume the phone's list is cleared. It hears pause and quit on a hidden object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationsManager : MonoBehaviour
{
    private static NotificationsManager s_instance;
    private bool m_notifications_enabled;
    private List<string> m_scheduled = new List<string>();

    public static NotificationsManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("NotificationsManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<NotificationsManager>();
            }
            return s_instance;
        }
    }

    public bool NotificationsEnabled
    {
        get { return m_notifications_enabled; }
        set
        {
            m_notifications_enabled = value;
            Debug.Log("Local notifications " + (value ? "enabled" : "disabled"));
        }
    }

    private void schedule()
    {
        m_scheduled.Clear();
        if (!m_notifications_enabled)
        {
            return;
        }
        foreach (NotificationType type in Enum.GetValues(typeof(NotificationType)))
        {
            GameNotificationBase notif = MonoBehaviourSingleton<GameNotificationManager>.Instance.get_notification(type, true);
            if (notif != null && notif.Schedulable && notif.FireTime > DateTime.Now)
            {
                m_scheduled.Add(type + " at " + notif.FireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": \"" + notif.AlertTitleText + "\" \"" + notif.AlertBodyText + "\"");
                Debug.Log("Local notification scheduled: " + m_scheduled[m_scheduled.Count - 1]);
            }
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            schedule();
        }
        else
        {
            Debug.Log("Local notifications cleared: " + m_scheduled.Count);
            m_scheduled.Clear();
        }
    }

    void OnApplicationQuit()
    {
        schedule();
    }
}
