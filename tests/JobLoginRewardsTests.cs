/*
 * Plays the game from one save folder several times and moves the saved clock forward a day
 * between runs with SavedGame.next_day. Each test then reads the message of the login reward popup
 * from the dump.
 */
using Xunit;

// The daily check-in: the login reward popup shows the slot the day gave.
public class JobLoginRewardsTests
{
    const string OPEN = "wait 5;dump";

    [Fact]
    public void The_first_login_gives_the_first_slot_and_the_next_day_the_second()
    {
        string dir = SavedGame.player_past_every_tutorial(3);
        Assert.Contains("PopupLoginReward/Message \"You won 30 Coins!", HostRun.Play(OPEN, dir));

        SavedGame.next_day(dir);
        string second = HostRun.Play(OPEN + ";click PopupLoginReward dismiss;wait 5;dump", dir);
        Assert.Contains("PopupLoginReward/Message \"You won 40 Tickets!", second);
        Assert.Contains("Tickets/Amount \"40\"", second);
    }

    [Fact]
    public void The_slots_start_again_after_the_last_or_a_missed_day_and_a_player_below_the_level_gets_none()
    {
        // The first three days give coins, tickets and gems; the fourth starts again at 30 coins,
        // and after two next_day calls (a missed day) it starts again as well.
        string dir = SavedGame.player_past_every_tutorial(3);
        HostRun.Play(OPEN, dir);
        SavedGame.next_day(dir);
        HostRun.Play(OPEN, dir);
        SavedGame.next_day(dir);
        Assert.Contains("PopupLoginReward/Message \"You won 10 Gems!", HostRun.Play(OPEN + ";wait 10", dir));
        SavedGame.next_day(dir);
        Assert.Contains("PopupLoginReward/Message \"You won 30 Coins!", HostRun.Play(OPEN, dir));
        SavedGame.next_day(dir);
        SavedGame.next_day(dir);
        Assert.Contains("PopupLoginReward/Message \"You won 30 Coins!", HostRun.Play(OPEN, dir));

        // A player at level 1 gets no popup.
        Assert.DoesNotContain("PopupLoginReward", HostRun.Play(OPEN, SavedGame.player_past_every_tutorial(1)));
    }
}
