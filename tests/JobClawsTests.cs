/*
 * Tests of the claws screen, each played through the Host from a save past every tutorial at level
 * 5. The shared OPEN prefix adds a second claw through the debug menu, closes the menu and opens
 * the claws screen. The assertions then look for name, level and ticket labels in the dumps or in
 * the whole output.
 */
using System.Text.RegularExpressions;
using Xunit;

// The claw inventory: the claws screen shows the selected claw; an upgrade costs tickets and raises its level; another
// claw can be selected, equipped or sold for tickets; an attribute's info shows its level; a grab procs the claw's bonus.
public class JobClawsTests
{
    /// <summary>
    /// The debug menu is closed again before the claws button is clicked.
    /// </summary>
    const string OPEN = HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";click WidgetDebug on_debug_click;pick Claw...;pick Add New Claw;wait 1;" +
        "click WidgetDebug on_debug_click;wait 1;click HUDBottom on_claws_click;wait 3";

    [Fact]
    public void A_claw_is_upgraded_for_tickets_and_a_second_claw_is_sold_for_tickets()
    {
        // 100 tickets are added before the upgrade; the 80 left afterwards shows what the upgrade
        // cost.
        string output = HostRun.Play(OPEN + ";click WidgetDebug on_debug_click;pick ...Go Back;pick Resource...;pick Tickets...;pick Add...;pick +100 Tickets;" +
            "click WidgetDebug on_debug_click;click ScreenClaws on_upgrade_click;wait 5;dump;click ScreenClaws on_right_press;wait 1;" +
            "click ScreenClaws on_right_release;wait 2;click ScreenClaws on_sell_click;wait 2;dump;click PopupClawSell on_confirm_click;wait 5;dump",
            SavedGame.player_past_every_tutorial(5));
        string[] dumps = HostRun.dumps(output);

        Assert.Contains("ScreenClaws/Name \"Basic Claw\"", dumps[0]);
        Assert.Contains("ScreenClaws/Level \"Level 1 / 3\"", dumps[0]);
        Assert.Contains("Tickets/Amount \"80\"", dumps[0]);
        // The sell price is read from the confirmation popup in the second dump, so the test does
        // not hard-code it; after the sale the tickets must be 80 plus that price, and the Basic
        // Claw is shown again.
        int price = int.Parse(Regex.Match(dumps[1], "Sell Silver Thunder Claw for (\\d+) Tickets\\?").Groups[1].Value);
        Assert.True(price > 0);
        Assert.Contains("ScreenClaws/Name \"Basic Claw\"", dumps[2]);
        Assert.Contains("Tickets/Amount \"" + (80 + price) + "\"", dumps[2]);
    }

    [Fact]
    public void Without_tickets_an_upgrade_does_nothing_and_the_attribute_info_shows_its_level()
    {
        // With no tickets added, the upgrade click leaves the claw at level 0 of 3.
        string output = HostRun.Play(OPEN + ";click ScreenClaws on_upgrade_click;wait 3;click WidgetClawAttribute on_info_click;wait 1;dump", SavedGame.player_past_every_tutorial(5));

        Assert.Contains("ScreenClaws/Level \"Level 0 / 3\"", output);
        Assert.Contains("PopupClawAttribute/Title \"Lucky Loot\"", output);
        Assert.Contains("PopupClawAttribute/m_label_level \"Level 0 / 3\"", output);
    }

    [Fact]
    public void The_selected_claw_is_equipped_when_the_screen_closes_and_stays_so_in_the_save()
    {
        // Both runs share this save folder, so the second run sees the claw the first one
        // equipped.
        string dir = SavedGame.player_past_every_tutorial(5);
        string output = HostRun.Play(OPEN + ";click ScreenClaws on_right_press;wait 1;click ScreenClaws on_right_release;wait 2;key Escape;wait 20;" +
            "click HUDBottom on_claws_click;wait 3;dump", dir);

        Assert.Contains("ScreenClaws/Name \"Silver Thunder Claw\"", output);
        // its bonus, the tornado power, goes off on its first grab
        string next = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";click HUDBottom on_grab_click;wait 4;dump;click HUDBottom on_claws_click;wait 3;dump", dir);
        Assert.Contains("audio Looping \"Tornado\"", next);
        Assert.Contains("ScreenClaws/Name \"Silver Thunder Claw\"", next);
    }

    [Fact]
    public void With_always_proc_a_grab_procs_the_claws_bonus()
    {
        // Always Proc is turned on together with Guarantee, and five dumps one second apart catch
        // the bonus flyoff whenever it appears.
        string output = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";click WidgetDebug on_debug_click;pick Claw...;pick Cheats...;pick Always Proc;pick Guarantee;" +
            "click WidgetDebug on_debug_click;click HUDBottom on_grab_click;wait 1;dump;wait 1;dump;wait 1;dump;wait 1;dump;wait 1;dump", SavedGame.player_past_every_tutorial(5));

        // The bonus can show as either of these two flyoffs, so either one passes.
        Assert.Matches("Flyoffs/World/FlyoffClaw(XP|CurrencyLimited)/", output);
    }
}
