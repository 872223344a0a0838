using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The local notifications' fire times (GameNotificationManager): nothing in the game schedules them yet (see the
// report), so the rule they rest on is tested in-process: no notification in the night's blackout, at most the
// AB variable's number a day, and those of a day at least its minimum hours apart.
public class JobNotificationsTests
{
    [Fact]
    public void Fire_times_avoid_the_blackout_and_are_spread_over_the_days()
    {
        TestWorld.reset();
        GameObject root = new GameObject("GameNotificationManager");
        List<GameNotificationBase> notifications = new List<GameNotificationBase>();
        foreach (double days in new[] { 1, 1, 1, 1, 1, 1, 1.01, 2 })
        {
            notifications.Add(TestWorld.add<GameNotificationPlayerLapsed>(root, "Lapsed", "m_notification_type", NotificationType.PlayerLapsingPrimary, "m_days", days));
        }
        GameNotificationManager manager = root.AddComponent<GameNotificationManager>();
        foreach (var field in new[] { Tuple.Create("m_blackout_period_start_hour", 22), Tuple.Create("m_blackout_period_end_hour", 8) })
        {
            typeof(GameNotificationManager).GetField(field.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, field.Item2);
        }

        manager.update_notification_fire_times();

        List<DateTime> times = notifications.Select(x => x.FireTime).OrderBy(x => x).ToList();
        Assert.All(times, x => Assert.True(x.Hour >= 8 && x.Hour < 22, x.ToString()));
        Assert.All(times.GroupBy(x => x.Date), x => Assert.True(x.Count() <= ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value));
        for (int i = 1; i < times.Count; i++)
        {
            Assert.True(times[i] - times[i - 1] >= TimeSpan.FromHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value), times[i - 1] + " " + times[i]);
        }
        TestWorld.reset();
    }
}
