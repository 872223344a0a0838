// Stand-in for the phone's local notification service: it only holds the player's on/off choice, which it logs.
using UnityEngine;

public class NotificationsManager
{
    private static readonly NotificationsManager s_instance = new NotificationsManager();
    private bool m_notifications_enabled;

    public static NotificationsManager Instance
    {
        get { return s_instance; }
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
}
