using System;
using Xunit;

// Ads: the rewarded video of the free gems popup, the offer wall, interstitials at their placements, cross promotion.
public class JobAdsTests
{
    [Fact]
    public void A_watched_video_grants_the_popups_gems()
    {
        string output = HostRun.Play("wait 8;click WidgetMachine on_play_click;wait 5;click HUDBottom on_free_currency_premium_click;wait 1;dump;" +
            "click PopupWatchVideos on_watch_click;wait 10;dump");

        Assert.Contains("PopupWatchVideos/m_label_amount \"4 Gems\"", output);
        Assert.Contains("Monetization/Video/RewardGranted: 1", output);
        // The popup's 4 gems on top of the 15 a new player holds.
        Assert.Equal("19", HostRun.label(output, "HUDTop/Gems/Amount"));
    }

    [Fact]
    public void The_free_coins_button_opens_the_offer_wall_whose_offer_pays_its_placements_coins()
    {
        string output = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";click HUDBottom on_free_currency_limited_click;wait 3;dump",
            SavedGame.player_past_every_tutorial(3));

        Assert.Contains("Tapjoy: offer wall offerwall open", output);
        Assert.Equal("130", HostRun.label(output, "HUDTop/Coins/Amount"));
    }

    // Past its unlock level the cross promotion takes the first boost offer's turn in the machine (90 s into play).
    [Fact]
    public void The_cross_promotion_toast_opens_its_popup_whose_button_redirects()
    {
        // 10 s of the opening plus 80 s here bring play to the 90 s at which the cross promotion
        // takes its turn.
        string output = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";wait 80;click ToastCrossPromo on_click;wait 3;dump;"
            + "click PopupXPromo on_request_click", SavedGame.player_past_every_tutorial(6));

        Assert.Contains("UI/Toasts/CrossPromoDisplayed", output);
        Assert.Contains("[PopupXPromo]", output);
        Assert.Contains("CrossPromo: redirect to the target URL of the campaign's poptart", output);
    }

    // From level 4 on, an interstitial shows as the machines screen opens; closing the shop within the 30 seconds of
    // cooldown (of the machine's clock, which the simulated time does not move) shows none; quitting shows the on-quit
    // one and then ends the game. A new player sees none while playing.
    [Fact]
    public void Interstitials_show_at_their_placements_past_the_unlock_level_and_cooldown()
    {
        string play = "wait 10;click PopupStarterPack dismiss;wait 2;click HUDTop on_add_currency_premium_click;wait 1;key Escape;wait 2;dump";
        // Level 5 is past the level 4 unlock.
        string veteran = HostRun.Play(play + ";key Escape;wait 1;click PopupQuit quit;wait 2;dump", SavedGame.player("Player::Level", 5, "Player::LevelProgress", 0f));
        string beginner = HostRun.Play(play);
        // Split gives one piece more than there are displays, so 3 pieces means 2 displays: as the
        // machines screen opens, and on quit.
        string[] shows = veteran.Split(new[] { "Ads/Interstitial/Displayed" }, StringSplitOptions.None);
        string[] dumps = HostRun.dumps(veteran);

        Assert.Equal(3, shows.Length);
        // The second display follows the quit click, so it is the on-quit one.
        Assert.Contains("> click PopupQuit quit", shows[1]);
        // Escape closed the shop before this dump.
        Assert.DoesNotContain("ScreenShop", dumps[0]);
        // The game ended after the on-quit interstitial, so the second dump never printed.
        Assert.Single(dumps);
        Assert.DoesNotContain("Ads/Interstitial/Displayed", beginner);
    }
}
