/*
 * Has the same shape as the primary lapsing notification but reports type PlayerLapsingSecondary
 * and keeps its own serialized day offset.
 */
using System;
using UnityEngine;

public class GameNotificationPlayerLapsingSecondary : GameNotificationBase
{
  #region Fields/Properties

  [SerializeField]
  private double m_days;

  public override NotificationType NotificationType
  {
    get { return global::NotificationType.PlayerLapsingSecondary; }
  }

  public override bool Schedulable
  {
    get { return true; }
  }

  public override DateTime OriginalFireTime
  {
    // With m_days of zero or less, this is not later than now, so the manager's future-time filter
    // drops it.
    get { return DateTime.Now.AddDays(m_days); }
  }

  #endregion
}
