/*
 * Login reward notification. It can be scheduled once the login date is known and the first reward
 * is no longer pending. It fires one day after the last check-in, shifted onto the device clock.
 */
using UnityEngine;

public class GameNotificationCollectLoginReward : GameNotificationBase 
{
    public override NotificationType NotificationType { get { return global::NotificationType.CollectLoginReward; } }
    public override bool Schedulable
	{ 
		get 
		{ 
            return NetworkTime.IsLoginDateSet && !MonoBehaviourSingleton<LoginRewardManager>.Instance.IsWaitingForFirstLoginReward; 
		} 
	}

    public override System.DateTime OriginalFireTime
    {
        get
        {
            // Offset of the device UTC clock from the projected network date. If the device runs 5
            // minutes ahead, the next check-in time moves 5 minutes later, so it matches what the
            // device clock will show then.
            System.TimeSpan server_time_span = System.DateTime.UtcNow - NetworkTime.ProjectedDate;
            System.DateTime next_login_date = MonoBehaviourSingleton<LoginRewardManager>.Instance.LastCheckInDate.AddDays(1.0).ToLocalTime();
            return next_login_date.Add(server_time_span);
        }
    }
}
