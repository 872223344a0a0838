/*
 * Notification for the limited currency. It can be scheduled only after the login date is set,
 * while the currency is not maxed and cannot be collected yet. It fires once the currency's
 * remaining time has passed.
 */
using UnityEngine;

public class GameNotificationCollectCurrencyLimited : GameNotificationBase
{
    public override NotificationType NotificationType { get { return global::NotificationType.CollectCurrencyLimited; } }
    public override bool Schedulable
    {
        get
        {
            if(!NetworkTime.IsLoginDateSet)
            {
                return false;
            }

            if(PlayerResourceCurrencyLimited.Instance.IsMaxed)
            {
                return false;
            }

            return !PlayerResourceCurrencyLimited.Instance.CanCollect;
        }
    }

    public override System.DateTime OriginalFireTime
    {
        // Measured from local now; for example, a TimeRemaining of 2 hours read at 14:00 gives
        // 16:00.
        get { return System.DateTime.Now.Add(PlayerResourceCurrencyLimited.Instance.TimeRemaining); }
    }
}
