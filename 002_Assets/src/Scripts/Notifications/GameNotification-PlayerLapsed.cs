/*
 * A notification that can always be scheduled. Its type comes from the inspector, and its fire
 * time is the current time plus a configured number of days.
 */
using System;
using UnityEngine;

public class GameNotificationPlayerLapsed : GameNotificationBase
{
  #region Fields/Properties

  [SerializeField]
  private NotificationType m_notification_type;
  [SerializeField]
  private double m_days;

  public override NotificationType NotificationType
  {
    get { return m_notification_type; }
  }

  public override bool Schedulable
  {
    get { return true; }
  }

  public override DateTime OriginalFireTime
  {
    get { return DateTime.Now.AddDays(m_days); }
  }

  #endregion
}
