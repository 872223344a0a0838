using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Screens, popups, toasts and tutorials, played through the Host as a player would.
public class JobUiTests
{
    const string TO_THE_MACHINE = "wait 5;click WidgetCollect collect;wait 2;click WidgetMachine on_play_click;wait 5;";

    [Fact]
    public void Screens_open_from_the_hud_and_the_back_button_walks_back_to_the_quit_popup()
    {
        string[] d = HostRun.dumps(HostRun.Play(TO_THE_MACHINE + "click HUDBottom on_prizes_click;wait 1;dump;key Escape;wait 1;dump;" +
            "click HUDBottom on_prize_wheel_click;wait 1;dump;key Escape;wait 1;click HUDBottom on_shop_click;wait 1;dump;key Escape;wait 1;" +
            "key Escape;wait 1;dump;key Escape;wait 1;dump;key Escape;wait 1;dump", SavedGame.player_past_the_wheel()));

        Assert.Equal(7, d.Length);
        Assert.Contains("[ScreenPrizeLines]", d[0]);
        Assert.Contains("PrizeLine0/Title/Label \"Sweets\"", d[0]);
        Assert.Contains("PrizeLine0/Prize1/Name \"Donut\"", d[0]);
        Assert.DoesNotContain("[HUDBottom]", d[0]);
        Assert.Contains("[HUDBottom]", d[1]);
        Assert.DoesNotContain("[ScreenPrizeLines]", d[1]);
        Assert.Contains("[ScreenPrizeWheel]", d[2]);
        Assert.Contains("[ScreenShop]", d[3]);
        Assert.DoesNotContain("[ScreenPrizeWheel]", d[3]);
        // back from the machine goes to the machines, back from there asks to quit, back again stays
        Assert.Contains("[ScreenMachines]", d[4]);
        Assert.DoesNotContain("[HUDBottom]", d[4]);
        Assert.Contains("[PopupQuit]", d[5]);
        Assert.DoesNotContain("[PopupQuit]", d[6]);
        Assert.Contains("[ScreenMachines]", d[6]);
    }

    [Fact]
    public void The_back_button_closes_the_top_popup_first()
    {
        string[] d = HostRun.dumps(HostRun.Play("wait 5;click ScreenMachines on_settings_click;wait 1;dump;key Escape;wait 1;dump;key Escape;wait 1;dump",
            SavedGame.player()));

        Assert.Contains("[PopupSettings]", d[0]);
        Assert.DoesNotContain("[PopupSettings]", d[1]);
        Assert.DoesNotContain("[PopupQuit]", d[1]);
        Assert.Contains("[ScreenMachines]", d[1]);
        Assert.Contains("[PopupQuit]", d[2]);
    }

    [Fact]
    public void A_message_popup_shows_over_the_hud_and_dismisses_itself()
    {
        string[] d = HostRun.dumps(HostRun.Play(TO_THE_MACHINE + "click HUDBottom on_claws_click;wait 0.5;dump;wait 3;dump;"
            + "click HUDTop on_info_currency_premium_click;wait 2;dump", SavedGame.player_past_the_wheel()));

        Assert.Contains("[PopupGenericMessage]", d[0]);
        Assert.Contains("PopupGenericMessage/Title \"Claws\"", d[0]);
        Assert.Contains("PopupGenericMessage/Message \"First collect a Claw capsule", d[0]);
        Assert.Contains("[HUDBottom]", d[0]);
        Assert.DoesNotContain("[PopupGenericMessage]", d[1]);
        // a resource's info stays past PopupTimed's default second
        Assert.Contains("PopupPlayerResourceInfo/Title \"Gems\"", d[2]);
        // a currency's info has its two buttons, not a resource's one
        Assert.Contains("PopupPlayerResourceInfo/Shop \"Shop\"", d[2]);
        Assert.DoesNotContain("PopupPlayerResourceInfo/OK", d[2]);
    }

    [Fact]
    public void A_boost_offer_toast_shows_and_dismisses_itself()
    {
        // the offer (for 60 s in the sample) comes 90 s into play, the next one 90 s after it ends; the cross promotion,
        // which takes the first offer's turn past its unlock level, was shown lately
        string dir = SavedGame.player_past_the_wheel(6);
        SavedGame.edit(dir, "BoostManager::CrossPromoShown", DateTime.Now);
        string[] d = HostRun.dumps(HostRun.Play("wait 5;click WidgetMachine on_play_click;wait 5;dump;wait 90;dump;wait 70;dump", dir));

        Assert.DoesNotContain("ToastBoostOffer", d[0]);
        Assert.Matches("Toaster/ToastBoostOffer/m_label_price \"(10|15|5)\"", d[1]);
        Assert.DoesNotContain("ToastBoostOffer", d[2]);
    }

    [Fact]
    public void A_new_player_is_led_from_the_coins_bonus_into_the_machine_to_the_first_grab_tutorial()
    {
        string[] d = HostRun.dumps(HostRun.Play("wait 5;dump;key Escape;wait 1;dump;click WidgetCollect collect;wait 3;dump;" +
            "click TutorialScreenMachine00 on_play_click;wait 8;dump"));

        Assert.Contains("[TutorialScreenMachine01]", d[0]);
        Assert.Contains("m_widget_collect/Ready/Amount \"50\"", d[0]);
        // the back button does not skip a tutorial
        Assert.Contains("[TutorialScreenMachine01]", d[1]);
        Assert.DoesNotContain("[PopupQuit]", d[1]);
        Assert.DoesNotContain("[TutorialScreenMachine01]", d[2]);
        Assert.Contains("[TutorialScreenMachine00]", d[2]);
        Assert.Contains("Coins/Amount \"50\"", d[2]);
        Assert.Contains("[HUDBottom]", d[3]);
        Assert.Contains("[TutorialHUDBottomGrab00]", d[3]);
        Assert.DoesNotContain("[TutorialScreenMachine00]", d[3]);
        // the free spin's tutorial waits until the first tutorials are done
        Assert.DoesNotContain("[TutorialFreePrizeWheelSpin00]", d[3]);
    }

    // A tutorial as the game dismisses it: TutorialBase raises its dismiss event (the tutorial itself never wakes here).
    static void dismiss<T>() where T : TutorialBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T tutorial = go.AddComponent<T>();
        ((Action<TutorialBase>)typeof(TutorialBase).GetField("on_tutorial_dismiss_event", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))(tutorial);
    }

    static TutorialManager start_tutorial_manager()
    {
        TestWorld.reset();
        TutorialManager manager = TestWorld.add<TutorialManager>(null, "TutorialManager");
        PlayerLoop.Step(0.1f);
        return manager;
    }

    [Fact]
    public void Saving_stays_off_until_the_last_core_tutorial_is_dismissed_and_a_pair_resets_when_its_prerequisite_is_undone()
    {
        string[] keys = { "TutorialToastPrizeLine00", "TutorialToastPrizeLine01", "TutorialScreenMachine01", "TutorialCurrencyLimited01" };
        Array.ForEach(keys, x => SaveSystem.delete_key(TutorialManager.TUTORIAL_PREFIX_SAVE_KEY + x));
        try
        {
            Main.IsSavingEnabled = true;
            TutorialManager manager = start_tutorial_manager();
            Assert.False(Main.IsSavingEnabled);
            dismiss<TutorialToastPrizeLine00>();
            Assert.True(manager.has_completed_tutorial<TutorialToastPrizeLine00>());
            Assert.False(Main.IsSavingEnabled);
            dismiss<TutorialToastPrizeLine01>();
            Assert.True(Main.IsSavingEnabled);

            Main.IsSavingEnabled = false;
            manager = start_tutorial_manager();
            Assert.True(Main.IsSavingEnabled);

            manager.skip_tutorial<TutorialScreenMachine01>();
            Assert.False(manager.has_completed_tutorial<TutorialScreenMachine01, TutorialCurrencyLimited01>());
            Assert.False(manager.has_completed_tutorial<TutorialScreenMachine01>());
            manager.skip_tutorial<TutorialCurrencyLimited01>();
            manager.skip_tutorial<TutorialScreenMachine01>();
            Assert.True(manager.has_completed_tutorial<TutorialScreenMachine01, TutorialCurrencyLimited01>());
        }
        finally
        {
            Array.ForEach(keys, x => SaveSystem.delete_key(TutorialManager.TUTORIAL_PREFIX_SAVE_KEY + x));
            Main.IsSavingEnabled = false;
            TestWorld.reset();
        }
    }
}
