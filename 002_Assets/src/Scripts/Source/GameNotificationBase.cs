/*
 * Defines the notification kinds and an abstract Unity component that holds one notification's
 * inspector-set alert texts and reward. Subclasses supply the kind, whether it can be scheduled
 * now, and a computed fire time. FireTime is a separate settable value that this class never
 * derives from OriginalFireTime.
 */
using UnityEngine;

public enum NotificationType
{
    CollectCurrencyLimited,
    CollectLoginReward,
    PlayerLapsingPrimary,
    PlayerLapsingSecondary,
    Sale
}

public abstract class GameNotificationBase : MonoBehaviour
{
    /// <summary>
    /// Settable by callers and independent of OriginalFireTime, which subclasses recompute on every
    /// read.
    /// </summary>
    public System.DateTime FireTime { get; set; }
    public abstract System.DateTime OriginalFireTime { get; }
    public abstract NotificationType NotificationType { get; }
    public abstract bool Schedulable { get; }

    public string AlertActionText { get { return m_alert_action_text; } }
    public string AlertBodyText { get { return m_alert_body_text; } }
    public string AlertTitleText { get { return m_alert_title_text; } }
    public string TickerText { get { return m_ticker_text; } }

    public PlayerResourceChangeData Reward { get { return m_reward; } }

    [SerializeField]
    string m_alert_action_text;
    [SerializeField]
    string m_alert_body_text;
    [SerializeField]
    string m_alert_title_text;
    [SerializeField]
    string m_ticker_text;
    [SerializeField]
    PlayerResourceChangeData m_reward;
}
