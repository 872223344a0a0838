/*
 * Picks a sale notification's fire time by weighted random choice of a day offset, then sets it to
 * a configured hour that depends on whether that day is a weekend. It can only be scheduled while
 * sale conditions are met.
 */
using System;
using UnityEngine;

public class GameNotificationSale : GameNotificationBase
{
  #region Fields/Properties

  [Serializable]
  private class SaleNotificationFireTimeData : IWeightedObject
  {
    [SerializeField]
    private int m_days;
    public int Days { get { return m_days; } }
    [SerializeField]
    private int m_weight;
    [SerializeField]
    private float m_weekend_weight_multiplier;

    /// <summary>
    /// Weight is recomputed from the current clock on every read, so an entry counts for more when
    /// its offset lands on a Saturday or Sunday; for example, weight 10 with multiplier 1.5 gives
    /// ceil(15) = 15.
    /// </summary>
    public int Weight
    {
      get
      {
        DateTime fire_time = DateTime.Now.Add(TimeSpan.FromDays(Days)).ToLocalTime();
        if (fire_time.DayOfWeek == DayOfWeek.Saturday || fire_time.DayOfWeek == DayOfWeek.Sunday)
        {
          return Mathf.CeilToInt(m_weight * m_weekend_weight_multiplier);
        }
        return m_weight;
      }
    }
  }

  [SerializeField]
  private int m_fire_time_weekday_hour;
  [SerializeField]
  private int m_fire_time_weekend_hour;
  [SerializeField]
  private SaleNotificationFireTimeData[] m_fire_time_data;

  public override NotificationType NotificationType
  {
    get
    {
      return global::NotificationType.Sale;
    }
  }

  public override bool Schedulable
  {
    get
    {
      return SaleCurrencyPremiumBase.are_sale_conditions_met();
    }
  }

  public override DateTime OriginalFireTime
  {
    get
    {
      // A new day offset is drawn on every read, so two reads can return different days. Minutes
      // and seconds are zeroed, and the Kind of the shifted time is kept.
      SaleNotificationFireTimeData weighted_object = WeightedObjectHelper.get_random_object(m_fire_time_data);
      DateTime fire_time = DateTime.Now.Add(TimeSpan.FromDays(weighted_object.Days)).ToLocalTime();
      int hours = fire_time.DayOfWeek == DayOfWeek.Saturday || fire_time.DayOfWeek == DayOfWeek.Sunday ? m_fire_time_weekend_hour : m_fire_time_weekday_hour;
      return new DateTime(fire_time.Year, fire_time.Month, fire_time.Day, hours, 0, 0, 0, fire_time.Kind);
    }
  }

  #endregion
}
