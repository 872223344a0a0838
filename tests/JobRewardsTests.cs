/*
 * A scripted run adds 1,000 XP through the debug menu and reads the level-up popup and the HUD.
 * The unit test builds a LevelRewardManager with three looping rewards and adds unlock rewards by
 * reflection to its private list. It then asks get_reward for each level to check how unlock
 * levels and the loop interleave.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

// Level-up rewards: the tester adds XP through the debug menu; entering the machine shows PopupLevelUp with the reward.
public class JobRewardsTests
{
    [Fact]
    public void A_level_up_shows_the_new_level_and_pays_its_reward()
    {
        string output = HostRun.Play("wait 5;click WidgetDebug on_debug_click;pick Resource...;pick XP...;pick Add...;pick +1,000 XP;"
            + "click WidgetDebug on_debug_click;click WidgetMachine on_play_click;wait 8;dump;click PopupLevelUp on_display_level_click;wait 3;"
            + "click PopupLevelUp dismiss;wait 3;dump", SavedGame.player());

        // 1,000 XP is level 7; levels 2 to 5 unlock the mission slots and the boost capsule, level 6 pays coins, level 7 tickets
        Assert.Equal("7", HostRun.label(output, "PopupLevelUp/m_label_level"));
        Assert.Equal("24 Tickets", HostRun.label(output, "PopupLevelUp/m_label_reward_value"));
        // The HUD agrees with the popup, so the reward shown was also paid.
        Assert.Equal("24", HostRun.label(output, "HUDTop/Tickets/Amount"));
        // Only the last dump's screen section is searched: the popup is closed after its dismiss.
        Assert.DoesNotContain("[PopupLevelUp]", output.Substring(output.LastIndexOf("--- screen ---")));
    }

    [Fact]
    public void Unlock_levels_take_their_level_and_the_looping_rewards_skip_over_them()
    {
        TestWorld.reset();
        RewardLevelResource coins = reward(PlayerResourceType.CurrencyLimited), tickets = reward(PlayerResourceType.CurrencyPrimary);
        RewardLevelResource gems = reward(PlayerResourceType.CurrencyPremium);
        // The looping rewards repeat in this order: coins, tickets, gems.
        LevelRewardManager manager = TestWorld.add<LevelRewardManager>(null, "LevelRewardManager", "m_looping_level_rewards", new[] { coins, tickets, gems });
        List<RewardLevelUnlock> unlocks = (List<RewardLevelUnlock>)typeof(LevelRewardManager)
            .GetField("m_unlock_rewards", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
        RewardLevelUnlock at_3 = unlock(3), at_5 = unlock(5);
        unlocks.AddRange(new[] { unlock(0), at_3, at_5 });

        // Level 1 has no reward.
        Assert.Null(manager.get_reward(1));
        Assert.Same(coins, manager.get_reward(2));
        // The loop moves on only at levels without an unlock: levels 2, 4, 6 and 7 get coins,
        // tickets, gems and coins, while 3 and 5 take their unlocks without using up a looping
        // reward.
        Assert.Same(at_3, manager.get_reward(3));
        Assert.Same(tickets, manager.get_reward(4));
        Assert.Same(at_5, manager.get_reward(5));
        Assert.Same(gems, manager.get_reward(6));
        Assert.Same(coins, manager.get_reward(7));
    }

    static RewardLevelResource reward(PlayerResourceType type)
    {
        // The amount is 0 because the test compares only which reward object comes back.
        return new RewardLevelResource("LevelReward" + type, PlayerResourceSource.LevelUpReward, new PlayerResourceChangeData(type, 0));
    }

    static RewardLevelUnlock unlock(int level)
    {
        return new RewardLevelUnlockCapsule(new CapsuleLock { UnlockLevel = level });
    }
}
