using System;
using Xunit;

// Ads: the rewarded video of the free gems popup, and interstitials at their placements.
public class JobAdsTests
{
    [Fact]
    public void A_watched_video_grants_the_popups_gems()
    {
        string output = HostRun.Play("wait 8;click WidgetMachine on_play_click;wait 5;click HUDBottom on_free_currency_premium_click;wait 1;dump;" +
            "click PopupWatchVideos on_watch_click;wait 10;dump");

        Assert.Contains("PopupWatchVideos/m_label_amount \"4 Gems\"", output);
        Assert.Contains("Monetization/Video/RewardGranted: 1", output);
        Assert.Equal("19", HostRun.label(output, "HUDTop/Gems/Amount"));
    }

    // From level 4 on, an interstitial shows as the machines screen opens; closing the shop within the 30 seconds of
    // cooldown (of the machine's clock, which the simulated time does not move) shows none; quitting shows the on-quit
    // one and then ends the game. A new player sees none while playing.
    [Fact]
    public void Interstitials_show_at_their_placements_past_the_unlock_level_and_cooldown()
    {
        string play = "wait 10;click PopupStarterPack dismiss;wait 2;click HUDTop on_add_currency_premium_click;wait 1;key Escape;wait 2;dump";
        string veteran = HostRun.Play(play + ";key Escape;wait 1;click PopupQuit quit;wait 2;dump", SavedGame.player("Player::Level", 5, "Player::LevelProgress", 0f));
        string beginner = HostRun.Play(play);
        string[] shows = veteran.Split(new[] { "Ads/Interstitial/Displayed" }, StringSplitOptions.None);
        string[] dumps = HostRun.dumps(veteran);

        Assert.Equal(3, shows.Length);
        Assert.Contains("> click PopupQuit quit", shows[1]);
        Assert.DoesNotContain("ScreenShop", dumps[0]);
        Assert.Single(dumps);
        Assert.DoesNotContain("Ads/Interstitial/Displayed", beginner);
    }
}
