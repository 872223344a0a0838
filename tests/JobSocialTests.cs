using UnityEngine;
using Xunit;

// Facebook through the SocialManager: the login (and its one-time reward), friends and their coin bonus, app invites.
public class JobSocialTests
{
    [Fact]
    public void A_facebook_login_from_the_settings_fails_signed_out_and_offers_the_reward_again()
    {
        string output = HostRun.Play("wait 8;click HUDTop on_settings_click;wait 1;dump;click WidgetFacebook on_login_click;dump;wait 1;dump");
        string[] dumps = HostRun.dumps(output);

        Assert.Contains("PopupSettings/Facebook/LoginReward/Amount \"+10\"", dumps[0]);
        Assert.Contains("PopupSettings/Facebook/Connecting", dumps[1]);
        Assert.DoesNotContain("Facebook/LoginReward", dumps[1]);
        Assert.Contains("PopupSettings/Facebook/LoginReward/Amount \"+10\"", dumps[2]);
        Assert.DoesNotContain("Facebook/Connecting", dumps[2]);
        Assert.DoesNotContain("Facebook/Logout", dumps[2]);
        Assert.Equal("15", HostRun.label(dumps[2], "HUDTop/Gems/Amount"));
    }

    [Fact]
    public void Signed_in_the_login_rewards_once_friends_bring_a_coin_bonus_per_full_tier_and_invites_use_the_days_allowance()
    {
        TestWorld.reset();
        SaveSystem.set_bool("Social::FacebookLoginReward", false);
        SaveSystem.delete_key("GCFace::InvitesRemaining");
        GameObject resources = TestWorld.add<PlayerResourceManager>(null, "PlayerResourceManager").gameObject;
        PlayerResource gems = TestWorld.add<PlayerResource>(resources, "Gems", "m_type", PlayerResourceType.CurrencyPremium);
        TestWorld.add<PlayerResourceCurrencyLimited>(resources, "Coins", "m_type", PlayerResourceType.CurrencyLimited, "m_collection_amount_base", 50);
        resources.GetComponent<PlayerResourceManager>().on_setup();
        FacebookFriendBonus tier = new FacebookFriendBonus();
        typeof(FacebookFriendBonus).GetField("m_friends_per_tier", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tier, 3);
        typeof(FacebookFriendBonus).GetField("m_currency_limited_bonus_percent_per_tier", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tier, 0.1f);
        BonusManager bonus = TestWorld.add<BonusManager>(null, "BonusManager", "m_facebook_friend_bonuses", new[] { tier });
        bonus.on_setup();
        SocialManager social = TestWorld.add<SocialManager>(null, "SocialManager", "m_facebook_login_reward", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 10));
        social.on_setup();
        try
        {
            GCFacebookManager.Instance.login();
            PlayerLoop.Step(0.1f);
            Assert.False(GCFacebookManager.Instance.IsLoggedIn);
            Assert.Equal(0, gems.Amount);

            FacebookSdk.SignIn("Ann", "Bob", "Cyd", "Dee");
            GCFacebookManager.Instance.login();
            PlayerLoop.Step(0.1f);
            PlayerLoop.Step(0.1f);
            Assert.Equal(10, gems.Amount);
            Assert.Equal(3, social.HighestAppUserFriendCount);
            Assert.Equal(5, bonus.FacebookFriendBonusCurrencyLimited);

            GCFacebookManager.Instance.logout();
            GCFacebookManager.Instance.login();
            PlayerLoop.Step(0.1f);
            Assert.Equal(10, gems.Amount);

            social.send_app_invite();
            PlayerLoop.Step(0.1f);
            Assert.Equal(ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value - 3, social.InvitesRemaining);
        }
        finally
        {
            FacebookSdk.SignIn(null);
            GCFacebookManager.Instance.logout();
        }
    }
}
