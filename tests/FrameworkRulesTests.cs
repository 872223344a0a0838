/*
 * Checks that a 60-second timer on the TimerManager singleton counts down with stepped game time,
 * reads negative rather than zero once 61 s have passed, and reads zero after clear_timer.
 */
using System;
using UnityEngine;
using Xunit;

// The maker's framework: named timers.
public class FrameworkRulesTests
{
    [Fact]
    public void Timer_counts_down_with_game_time_and_expires()
    {
        TestWorld.reset();
        CoreTech.TimerManager timers = MonoBehaviourSingleton<CoreTech.TimerManager>.Instance;
        timers.add_network_timer("T1.Timer", TimeSpan.FromSeconds(60));

        PlayerLoop.Step(20f);
        // 60 s less 20 stepped seconds leaves 40, checked within half a second.
        Assert.InRange(timers.get_time_remaining("T1.Timer").TotalSeconds, 39.5, 40.5);

        PlayerLoop.Step(41f);
        Assert.True(timers.get_time_remaining("T1.Timer") < TimeSpan.Zero);

        timers.clear_timer("T1.Timer");
        Assert.Equal(TimeSpan.Zero, timers.get_time_remaining("T1.Timer"));
    }
}
