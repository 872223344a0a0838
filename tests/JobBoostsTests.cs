using System;
using System.Collections.Generic;
using Xunit;

// Boosts: at level 6 the boost offer toast comes up in the machine; its popup sells the boost for gems, the HUD's boost
// widget counts its time down and the boost expires; a boost near its end is offered again.
public class JobBoostsTests
{
    [Fact]
    public void The_boost_offer_sells_a_boost_that_runs_its_time_and_expires()
    {
        // the cross promotion, which takes the first offer's turn past its unlock level, was shown lately
        string output = HostRun.Play("wait 5;click WidgetDebug on_debug_click;pick Resource...;pick Free Spins...;pick Subtract...;pick -1 Free Spins;"
            + "pick ...Go Back;pick ...Go Back;pick XP...;pick Add...;pick +1,000 XP;click WidgetDebug on_debug_click;click WidgetMachine on_play_click;"
            + "wait 8;click PopupLevelUp dismiss;wait 130;click ToastBoostOffer on_click;wait 2;dump;click PopupBoostOffer on_confirm_click;wait 3;dump;"
            + "wait 60;dump", SavedGame.player("BoostManager::CrossPromoShown", DateTime.Now));

        // The popup was opened once, so each label appears once.
        Assert.Equal(new[] { "Double Rewards" }, HostRun.labels(output, "PopupBoostOffer/Title"));
        Assert.Equal(new[] { "10" }, HostRun.labels(output, "PopupBoostOffer/m_price"));
        // 15 gems before, 15 less the price of 10 after, and still 5 a minute on.
        Assert.Equal(new[] { "15", "5", "5" }, HostRun.labels(output, "HUDTop/Gems/Amount"));
        // 0:00 before the purchase, 60 s less the 3 s waited after it, then 0:00 again once the
        // boost has expired.
        Assert.Equal(new[] { "0:00", "0:57", "0:00" }, HostRun.labels(output, "HUDBottom/BoostResourceMultiplier/m_timer"));
    }

    [Fact]
    public void A_magnet_grab_lets_the_claw_go_on_and_as_the_magnet_nears_its_end_it_is_offered_again()
    {
        // the cross promotion, which takes an offer's turn past its unlock level, was shown lately
        string dir = SavedGame.player_past_every_tutorial(10);
        // The key is written into the save after it has been made, so the Host reads it at start.
        SavedGame.edit(dir, "BoostManager::CrossPromoShown", DateTime.Now);
        string output = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";click WidgetDebug on_debug_click;pick Boosts...;pick Magnet Claw...;pick Activate;"
            + "click WidgetDebug on_debug_click;click HUDBottom on_grab_click;wait 15;click HUDBottom on_grab_click;wait 1;dump;wait 38;click ToastBoostOffer on_click;wait 2;dump", dir);

        // the second grab starts (its coins paid): the claw is free again
        Assert.DoesNotContain(" at BoostMagnetClaw", output);
        // Both dumps show the same coins: the 38 s wait and the offer toast cost none.
        Assert.Equal(new[] { "30", "30" }, HostRun.labels(output, "HUDTop/Coins/Amount"));
        Assert.Equal(new[] { "Magnet Claw" }, HostRun.labels(output, "PopupBoostOffer/Title"));
    }

    [Fact]
    public void Double_rewards_doubles_the_tickets_inside_a_resource_capsule()
    {
        string output = HostRun.Play(HostRun.IN_THE_MACHINE_WITH_THE_DEBUG_MENU + "pick Boosts...;pick Double Rewards...;pick Activate;pick ...Go Back;"
            + "pick ...Go Back;" + HostRun.LIGHTNING_STORM_ON_A_TICKETS_CAPSULE + ";dump", SavedGame.player());

        // the capsule holds 5 to 10 tickets; the lightning storm acquires it while the boost is active
        Assert.Matches("^(10|12|14|16|18|20)$", HostRun.labels(output, "HUDTop/Tickets/Amount")[0]);
    }

    [Fact]
    public void A_boost_stacks_its_time_and_at_the_limit_of_active_boosts_an_active_one_is_extended_instead()
    {
        TestWorld.reset();
        // A limit of one active boost.
        BoostManager manager = TestWorld.add<BoostManager>(null, "BoostManager", "m_max_active_boosts", 1);
        // Value reports the inactive 1 until the boost runs, then the active 5.
        Boost magnet = TestWorld.add<Boost>(manager.gameObject, "Magnet", "m_type", BoostType.MagnetClaw, "m_active_value", 5f, "m_inactive_value", 1f);
        Boost rope = TestWorld.add<Boost>(manager.gameObject, "Rope", "m_type", BoostType.FastRope);
        typeof(BoostManager).GetProperty("Boosts").SetValue(manager, new List<Boost> { magnet, rope });

        Assert.Equal(1f, magnet.Value);
        manager.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Capsule, 10f);
        Assert.Equal(5f, magnet.Value);
        // At the limit the rope stays off and its 10 s go to the active magnet: 10 + 10 = 20.
        manager.try_activate_boost(BoostType.FastRope, BoostActivationType.Capsule, 10f);

        Assert.False(rope.IsActive);
        Assert.Equal(20f, magnet.TimeRemaining);
        Assert.True(manager.HasMaxActiveBoosts);
    }
}
