using System.Text.RegularExpressions;
using Xunit;

// Powers, set off from the debug menu in the machine: the explosion lobs the cupcake under the claw into the bin (acquired
// once, its slot ticked), the tornado pulls at the machine's loot, the lightning storm strikes a resource capsule
// (acquired: its tickets paid), the uncommon loot power spawns two 3-star prizes, the light circle acquires one,
// explosion and tornado run.
public class JobPowersTests
{
    [Fact]
    public void Each_power_takes_effect_on_the_machines_loot()
    {
        string output = HostRun.Play(HostRun.IN_THE_MACHINE_WITH_THE_DEBUG_MENU + "pick Powers...;pick Explosive Grabs;wait 5;dump;pick Tornado;wait 6;pick ...Go Back;"
            + HostRun.LIGHTNING_STORM_ON_A_TICKETS_CAPSULE + ";dump;pick ...Go Back;"
            + "pick World...;pick Clear;pick ...Go Back;pick Powers...;pick Uncommon Loot;pick Light Circle;pick Explosive Grabs;pick Tornado;wait 3;pick ...Go Back;pick Resource...;"
            + "pick XP...;dump;wait 8", SavedGame.player());

        // The three dumps follow the explosion, the lightning storm and the last round of powers,
        // in that order.
        string[] d = HostRun.dumps(output);
        // The explosion collects the cupcake exactly once, although Explosive Grabs is set off a
        // second time later.
        Assert.Single(Regex.Matches(output, "Items//Collect [{]\"Type\":\"ExplosionCollection\",\"ID\":\"ArcadeCupcake\""));
        Assert.Equal("Cupcake", HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/Prize0/Name"));
        // The prize line shows no count label for this prize.
        Assert.Null(HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/Prize0/Count"));
        // The tickets paid by the struck capsule land between 5 and 10.
        Assert.Matches("^([5-9]|10)$", HostRun.label(d[1], "HUDTop/Tickets/Amount"));
        Assert.Equal("5", HostRun.label(d[1], "HUDTop/Level/Amount"));
        Assert.Contains("Drop-down List/XP: 20 ", output);
        // No stack trace passes through a Power or EffectTornado member.
        Assert.DoesNotContain(" at Power", output);
        Assert.DoesNotContain(" at EffectTornado", output);
    }
}
