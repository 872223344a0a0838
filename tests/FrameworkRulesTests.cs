using System;
using UnityEngine;
using Xunit;

// The maker's framework: A/B variables, named timers, encoded ints.
public class FrameworkRulesTests
{
    [Fact]
    public void Ab_variables_keep_their_defaults_once_downloads_finish()
    {
        bool finished = false;
        Action listener = () => finished = true;
        ABTestManager.OnDownloadsFinished += listener;
        try
        {
            ABTestManager.Instance.initialize("T1");
        }
        finally
        {
            ABTestManager.OnDownloadsFinished -= listener;
        }

        Assert.True(finished);
        Assert.Equal(25, ABVariables.PRIZE_WHEEL_SPIN_COST.Value);
        Assert.Equal(25, ABVariables.get_int("PrizeWheel.SpinCost", -1));
        Assert.Equal(new[] { 0, 500, 1000, 2000, 4000 }, ABVariables.STARTER_PACK_GRAB_REQUIREMENTS.Value);
        Assert.Equal(-1, ABVariables.get_int("StartingClaw.Ability", -1));
    }

    [Fact]
    public void Ab_int_variable_is_raised_to_its_minimum()
    {
        Assert.Equal(0, new ABVariableInt("T1.BelowMinimum", -5, 0).Value);
        Assert.Equal(-5, new ABVariableInt("T1.NoMinimum", -5).Value);
    }

    [Fact]
    public void Timer_counts_down_with_game_time_and_expires()
    {
        TestWorld.reset();
        CoreTech.TimerManager timers = MonoBehaviourSingleton<CoreTech.TimerManager>.Instance;
        timers.add_network_timer("T1.Timer", TimeSpan.FromSeconds(60));

        PlayerLoop.Step(20f);
        Assert.InRange(timers.get_time_remaining("T1.Timer").TotalSeconds, 39.5, 40.5);

        PlayerLoop.Step(41f);
        Assert.True(timers.get_time_remaining("T1.Timer") < TimeSpan.Zero);

        timers.clear_timer("T1.Timer");
        Assert.Equal(TimeSpan.Zero, timers.get_time_remaining("T1.Timer"));
    }

    [Fact]
    public void Encoded_int_loads_what_it_saved_else_the_default()
    {
        EncodedInt saved = new EncodedInt();
        saved.Value = 1234;
        saved.save("T1.EncodedInt");

        EncodedInt loaded = new EncodedInt();
        loaded.load("T1.EncodedInt", 7);
        Assert.Equal(1234, loaded.Value);

        loaded.load("T1.EncodedInt.Missing", 7);
        Assert.Equal(7, loaded.Value);
    }
}
