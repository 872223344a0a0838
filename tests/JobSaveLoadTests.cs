/*
 * Runs the game twice against the same data directory and compares the HUD coin label between the
 * runs. A returning player's collected coins come back in the second run. A new player who
 * collects during the first tutorials finds 0 again, because nothing was saved.
 */
using Xunit;

public class JobSaveLoadTests
{
    const string COINS = "HUDTop/Coins/Amount";

    [Fact]
    public void A_returning_players_progress_is_saved_and_resumed_by_the_next_start()
    {
        string dir = SavedGame.player();
        string first = HostRun.Play("wait 5;click WidgetCollect collect;wait 3;dump", dir);
        Assert.DoesNotContain("[Tutorial", first);
        string collected = HostRun.label(first, COINS);
        Assert.NotNull(collected);
        // Collecting must have raised the coins above zero, or the comparison across runs would
        // prove nothing.
        Assert.NotEqual("0", collected);

        string second = HostRun.Play("wait 5;dump", dir);
        Assert.Equal(collected, HostRun.label(second, COINS));
        Assert.DoesNotContain("[Tutorial", second);
    }

    [Fact]
    public void A_new_player_is_not_saved_before_the_first_tutorials_end()
    {
        string dir = HostRun.NewDataDir();
        string first = HostRun.Play("wait 5;click WidgetCollect collect;wait 3;dump", dir);
        Assert.Contains("[TutorialScreenMachine00]", first);
        Assert.NotNull(HostRun.label(first, COINS));
        Assert.NotEqual("0", HostRun.label(first, COINS));

        string second = HostRun.Play("wait 5;dump", dir);
        Assert.Contains("[TutorialScreenMachine01]", second);
        // The collected coins were not kept, so the second run shows 0 again.
        Assert.Equal("0", HostRun.label(second, COINS));
    }
}
