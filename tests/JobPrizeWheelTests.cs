/*
 * The first two tests play scripted sessions and read one label from several dumps through
 * HostRun.labels, whose index follows dump order. The third test drives PrizeWheelLogic and
 * SlotPrizeWheel directly: a forced slot, jackpot growth per spin, a resource slot's reward, and a
 * prize slot's ID read from the name of its attached widget. The jackpot lives in the save under
 * "PrizeWheelLogic::Jackpot", so the third test restores it in finally.
 */
using UnityEngine;
using Xunit;

// The prize wheel: the free spin offered in the machine, spun on ScreenPrizeWheel; the winning slot's reward is granted.
public class JobPrizeWheelTests
{
    [Fact]
    public void The_free_spin_turns_the_wheel_to_the_forced_first_prize_which_the_popup_shows_and_adds_to_its_prize_line()
    {
        string output = HostRun.Play("wait 5;click WidgetMachine on_play_click;wait 8;click TutorialFreePrizeWheelSpin00 dismiss;wait 2;dump;"
            + "click TutorialScreenPrizeWheel00 dismiss;wait 10;dump;click PopupPrizeWheel on_okay_click;wait 5;dump;click PopupPrizeWheel dismiss;wait 5;dump",
            SavedGame.player());

        // the first spin's tutorial forces the prize slot (the Cupcake); the jackpot grows by its increment
        Assert.Equal("You have 1 Free Spin!", HostRun.labels(output, "ScreenPrizeWheel/InfoLarge/m_label_free_spins")[0]);
        Assert.Equal("Cupcake", HostRun.labels(output, "PopupPrizeWheel/Message")[0]);
        Assert.Equal("Sweets", HostRun.labels(output, "PopupPrizeWheel/m_widget_prize_line/m_title")[0]);
        // Index 1 is the dump taken after the spin; the free spin has been used up.
        Assert.Equal("You have 0 Free Spins!", HostRun.labels(output, "ScreenPrizeWheel/InfoLarge/m_label_free_spins")[1]);
        // 255 agrees with the step of 5 per spin that did not hit the jackpot, as seen in the
        // third test, where 250 became 260 after two spins.
        Assert.Equal("255", HostRun.labels(output, "ScreenPrizeWheel/InfoLarge/m_label_currency_premium")[1]);
        // Only the last dump's screen section is searched, so the popup must be gone after the
        // dismiss.
        Assert.DoesNotContain("[PopupPrizeWheel]", output.Substring(output.LastIndexOf("--- screen ---")));
    }

    [Fact]
    public void A_won_jackpot_counts_down_on_its_label_as_its_gems_are_paid()
    {
        // Starts from a save past the wheel's tutorial; this spin lands on the 250-gem jackpot, as
        // the log line asserted below shows.
        string output = HostRun.Play("wait 5;click WidgetCollect collect;wait 1;click WidgetMachine on_play_click;wait 8;click HUDBottom on_prize_wheel_click;wait 2;"
            + "click ScreenPrizeWheel on_spin_click;wait 4;dump;wait 1;dump;wait 2;dump", SavedGame.player_past_the_wheel());
        // One label value per dump, taken at 4, 5 and 7 seconds after the spin.
        string[] jackpot = HostRun.labels(output, "ScreenPrizeWheel/Jackpot/m_label_amount");

        Assert.Contains("PrizeWheelSpin: 250 {\"Type\":\"Free\",\"Reward\":\"Jackpot\"}", output);
        Assert.Equal("250", jackpot[0]);
        // During the payout the label shows a value strictly between nothing paid and all paid.
        Assert.InRange(int.Parse(jackpot[1]), 1, 249);
        // Once all gems have been paid, the label is empty.
        Assert.Equal("", jackpot[2]);
        Assert.Equal("265", HostRun.label(output, "HUDTop/Gems/Amount"));
    }

    [Fact]
    public void A_forced_slot_wins_once_the_jackpot_grows_until_it_is_won_and_a_prize_slot_names_its_prize()
    {
        TestWorld.reset();
        // A null parent makes each added object a root object.
        PrizeWheelLogic logic = TestWorld.add<PrizeWheelLogic>(null, "PrizeWheelLogic");
        SlotPrizeWheel coins = TestWorld.add<SlotPrizeWheel>(null, "Coins", "m_type", PrizeWheelSlotType.CurrencyLimited00);
        SlotPrizeWheel jackpot = TestWorld.add<SlotPrizeWheel>(null, "Jackpot", "m_type", PrizeWheelSlotType.CurrencyPremium);
        SlotPrizeWheel[] slots = { coins, jackpot };
        coins.Quantity = 40;
        // Kept so the finally block can write the persisted jackpot back after these spins change
        // it.
        int saved = logic.JackpotValue;
        try
        {
            logic.ForcedSlotType = PrizeWheelSlotType.CurrencyPremium;
            Assert.Same(jackpot, logic.determine_slot(slots));
            // The forced type is used for one spin only and then reset to Invalid.
            Assert.Equal(PrizeWheelSlotType.Invalid, logic.ForcedSlotType);
            // After the jackpot is won, its value is back at 250.
            Assert.Equal(250, logic.JackpotValue);
            // With 0 as the second argument, the slot at index 0, the coins slot, is chosen.
            Assert.Same(coins, logic.determine_slot(slots, 0));
            Assert.Same(coins, logic.determine_slot(slots, 0));
            // Two spins that did not hit the jackpot: 250 + 5 + 5 = 260.
            Assert.Equal(260, logic.JackpotValue);
            RewardResource reward = ((LootPrizeWheelResource)coins.Loot).AcquisitionReward;
            Assert.Equal(PlayerResourceType.CurrencyLimited, reward.ResourceType);
            // The reward amount comes from the slot's Quantity, set to 40 above.
            Assert.Equal(40, reward.Amount);
        }
        finally
        {
            SaveSystem.set_int("PrizeWheelLogic::Jackpot", saved);
        }

        Transform attach = new GameObject("Attach").transform;
        new GameObject("WidgetArcadeCupcake").transform.parent = attach;
        // The prize slot reads its ID from the child under m_widget_attach: "WidgetArcadeCupcake"
        // gives "ArcadeCupcake".
        SlotPrizeWheel prize = TestWorld.add<SlotPrizeWheel>(null, "Prize", "m_type", PrizeWheelSlotType.PrizeThree, "m_widget_attach", attach);
        Assert.Equal("ArcadeCupcake", prize.PrizeID);
        // A currency slot with no attached widget has an empty prize ID.
        Assert.Equal("", coins.PrizeID);
    }
}
