/*
 * The first scripted run starts from a save with six friends recorded, shares the login reward and
 * opens the invite popup twice, reading the tiers from the dumps. The second run checks that the
 * fiftieth coin collection reports an achievement and that the settings button toggles the Google
 * Play Games sign-in. The third test builds the resource, bonus and social managers directly and
 * signs in through FacebookSdk, then checks the login reward, the friend count, the coin bonus per
 * full tier and the invite allowance. Its finally block signs out so later tests start signed out.
 */
using UnityEngine;
using Xunit;

// Facebook through the SocialManager: the login (and its one-time reward), friends and their coin bonus, app invites;
// Google Play Games' achievements.
public class JobSocialTests
{
    [Fact]
    public void Sharing_the_login_reward_signs_in_pays_the_facebook_login_reward_and_posts_and_the_invite_popup_fills_its_tiers_and_sends()
    {
        // six friends seen: the invite popup fills the first tier (5) and flies its coins, then the next tier on its next showing
        string dir = SavedGame.player_past_every_tutorial(3);
        // Records six friends as already seen, which is enough for the first tier of 5.
        SavedGame.edit(dir, "SocialManager:HighestAppUserFriendCount", 6);
        string output = HostRun.Play("wait 5;click PopupLoginReward on_share_click;wait 2;dump;click HUDTop on_settings_click;wait 1;"
            + "click WidgetFacebook on_invite_click;wait 1.5;dump;wait 3;key Escape;wait 1;dump;click WidgetFacebook on_invite_click;wait 2;dump;"
            + "click PopupFacebookInvite on_invite_click;wait 1", dir);
        string[] d = HostRun.dumps(output);

        // Dump 1 is the first showing of the invite popup, which flies off the coins of its first
        // tier.
        Assert.Contains("FlyoffPopupCurrencyLimited01", d[1]);
        // After Escape, the popup is closed.
        Assert.DoesNotContain("[PopupFacebookInvite]", d[2]);
        // Six friends seen and four more needed puts the next tier at ten.
        Assert.Equal("Next upgrade with 4 new friends!", HostRun.label(d[3], "PopupFacebookInvite/m_label_next_bonus"));
        Assert.DoesNotContain("Exception", output);
        Assert.Equal("25", HostRun.label(output, "HUDTop/Gems/Amount"));
        Assert.Contains("Facebook feed post by Player: Loyalty Bonus | Prize Claw 2 | I collected 30 Coins for playing today!", output);
        Assert.Contains("Facebook app request 1 from Player", output);
    }

    [Fact]
    public void Signed_in_to_google_play_games_the_fiftieth_coin_collection_reports_its_achievement_and_the_settings_sign_out()
    {
        // 49 collections in the save; this collect makes the fiftieth.
        string output = HostRun.Play("wait 5;click WidgetCollect collect;click ScreenMachines on_settings_click;wait 1;dump;"
            + "click WidgetGooglePlayGames on_click;wait 1;dump", SavedGame.player("Statistics::NumCurrencyLimitedCollected", 49));

        Assert.Contains("GooglePlayGames: Signed in", output);
        // The trailing newline pins the progress to exactly 100%.
        Assert.Contains("Social.ReportProgress: CgkI_8aC3qgREAIQAg at 100%\n", output);
        // The label reads Sign out before the click and Sign in after it.
        Assert.Equal(new[] { "Sign out", "Sign in" }, HostRun.labels(output, "PopupSettings/GooglePlayGames/Label"));
    }

    [Fact]
    public void Signed_in_the_login_rewards_once_friends_bring_a_coin_bonus_per_full_tier_and_invites_use_the_days_allowance()
    {
        TestWorld.reset();
        // Resets the saved login-reward flag and the invite allowance so both start fresh.
        SaveSystem.set_bool("Social::FacebookLoginReward", false);
        SaveSystem.delete_key("GCFace::InvitesRemaining");
        GameObject resources = TestWorld.add<PlayerResourceManager>(null, "PlayerResourceManager").gameObject;
        PlayerResource gems = TestWorld.add<PlayerResource>(resources, "Gems", "m_type", PlayerResourceType.CurrencyPremium);
        TestWorld.add<PlayerResourceCurrencyLimited>(resources, "Coins", "m_type", PlayerResourceType.CurrencyLimited, "m_collection_amount_base", 50);
        resources.GetComponent<PlayerResourceManager>().on_setup();
        FacebookFriendBonus tier = new FacebookFriendBonus();
        // Three friends per tier and 10% per tier: with a coin base of 50, one full tier gives 50
        // × 0.1 = 5.
        typeof(FacebookFriendBonus).GetField("m_friends_per_tier", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tier, 3);
        typeof(FacebookFriendBonus).GetField("m_currency_limited_bonus_percent_per_tier", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tier, 0.1f);
        BonusManager bonus = TestWorld.add<BonusManager>(null, "BonusManager", "m_facebook_friend_bonuses", new[] { tier });
        bonus.on_setup();
        SocialManager social = TestWorld.add<SocialManager>(null, "SocialManager", "m_facebook_login_reward", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 10));
        social.on_setup();
        try
        {
            // Four names sign in, which gives the three friends asserted below.
            FacebookSdk.SignIn("Ann", "Bob", "Cyd", "Dee");
            GCFacebookManager.Instance.login();
            PlayerLoop.Step(0.1f);
            // Two ticks let the login's results and the reward arrive.
            PlayerLoop.Step(0.1f);
            Assert.Equal(10, gems.Amount);
            Assert.Equal(3, social.HighestAppUserFriendCount);
            Assert.Equal(5, bonus.FacebookFriendBonusCurrencyLimited);

            GCFacebookManager.Instance.logout();
            GCFacebookManager.Instance.login();
            PlayerLoop.Step(0.1f);
            // A second login does not pay the reward again: the gems stay at 10.
            Assert.Equal(10, gems.Amount);

            social.send_app_invite();
            PlayerLoop.Step(0.1f);
            // The invite goes to the three friends and uses three of the day's allowance.
            Assert.Equal(ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value - 3, social.InvitesRemaining);
        }
        finally
        {
            FacebookSdk.SignIn(null);
            GCFacebookManager.Instance.logout();
        }
    }
}
