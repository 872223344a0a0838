/*
 * Two tests play the game and parse its log for lines that schedule, clear or disable local
 * notifications. The third builds a GameNotificationManager directly with eight PlayerLapsed
 * notifications and sets its private blackout hours by reflection. It then checks the fire times
 * it computes against the blackout, the per-day cap and the minimum gap taken from ABVariables.
 * TestWorld.reset runs before and after that test, so its objects do not reach other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The local notifications: on pause and quit the phone's notification service (stubs/Game/NotificationsManager.cs) schedules the
// game's schedulable ones at the fire times GameNotificationManager gives them, unless the player turned them off.
public class JobNotificationsTests
{
    [Fact]
    public void Quitting_leaves_the_schedulable_notifications_scheduled_outside_the_blackout()
    {
        string output = HostRun.Play("wait 5;click PopupLoginReward dismiss;wait 2", SavedGame.player_past_every_tutorial(3));
        // Captures the notification type and the fire time from each scheduled line that carries
        // this message.
        Match[] scheduled = Regex.Matches(output, "Local notification scheduled: (\\w+) at ([-0-9: ]+): \"Prize Claw 2\"").Cast<Match>().ToArray();

        // Assert.Equal compares the sequences element by element, so the scheduling order matters
        // as well as the set of types.
        Assert.Equal(new[] { "CollectLoginReward", "PlayerLapsingPrimary", "PlayerLapsingSecondary" }, scheduled.Select(x => x.Groups[1].Value));
        // Each fire time must lie in the future and fall from 08:00 up to, but not including,
        // 22:00.
        Assert.All(scheduled.Select(x => DateTime.Parse(x.Groups[2].Value)), x => Assert.True(x > DateTime.Now && x.Hour >= 8 && x.Hour < 22, x.ToString()));
        // A separate run turns notifications off in the settings; after that, nothing may be
        // scheduled.
        Assert.DoesNotContain("Local notification scheduled", HostRun.Play("wait 8;click HUDTop on_settings_click;wait 1;click PopupSettings on_notifications_click;wait 1", SavedGame.player()));
    }

    [Fact]
    public void Pausing_schedules_the_notifications_and_coming_back_clears_them_in_a_new_session()
    {
        string output = HostRun.Play("wait 5;click PopupLoginReward dismiss;wait 2;pause;wait 600;resume", SavedGame.player_past_every_tutorial(3));
        string paused = output.Substring(output.IndexOf("> pause"));
        string resumed = output.Substring(output.IndexOf("> resume"));

        // resumed is a suffix of paused, so cutting its length off the end of paused leaves
        // exactly the text between pause and resume.
        Assert.Equal(3, Regex.Matches(paused.Substring(0, paused.Length - resumed.Length), "Local notification scheduled: ").Count);
        Assert.Contains("Local notifications cleared: 3", resumed);
        // The session count in the log reaches 2 after coming back.
        Assert.Contains("SessionStart, 2)", resumed);
    }

    [Fact]
    public void Fire_times_avoid_the_blackout_and_are_spread_over_the_days()
    {
        TestWorld.reset();
        GameObject root = new GameObject("GameNotificationManager");
        List<GameNotificationBase> notifications = new List<GameNotificationBase>();
        // Six notifications due after one day, one just after it and one after two days crowd the
        // first day, which forces the manager to move some of them.
        foreach (double days in new[] { 1, 1, 1, 1, 1, 1, 1.01, 2 })
        {
            notifications.Add(TestWorld.add<GameNotificationPlayerLapsed>(root, "Lapsed", "m_notification_type", NotificationType.PlayerLapsingPrimary, "m_days", days));
        }
        GameNotificationManager manager = root.AddComponent<GameNotificationManager>();
        // The blackout hours are private fields; a start of 22 and an end of 8 match the hour
        // check below.
        foreach (var field in new[] { Tuple.Create("m_blackout_period_start_hour", 22), Tuple.Create("m_blackout_period_end_hour", 8) })
        {
            typeof(GameNotificationManager).GetField(field.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, field.Item2);
        }

        manager.update_notification_fire_times();

        // The times are sorted because the gap check compares neighbours in time, not in list
        // order.
        List<DateTime> times = notifications.Select(x => x.FireTime).OrderBy(x => x).ToList();
        Assert.All(times, x => Assert.True(x.Hour >= 8 && x.Hour < 22, x.ToString()));
        // Groups the times by calendar date, so each day's count is held to the cap.
        Assert.All(times.GroupBy(x => x.Date), x => Assert.True(x.Count() <= ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value));
        for (int i = 1; i < times.Count; i++)
        {
            // Each gap between consecutive fire times must be at least the configured minimum
            // number of hours.
            Assert.True(times[i] - times[i - 1] >= TimeSpan.FromHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value), times[i - 1] + " " + times[i]);
        }
        TestWorld.reset();
    }
}
