using System.Text.RegularExpressions;
using Xunit;

// Powers, set off from the debug menu in the machine: the lightning storm strikes a resource capsule (acquired: its
// tickets paid), the uncommon loot power spawns two 3-star prizes, the light circle acquires one, explosion and tornado run.
public class JobPowersTests
{
    static string label(string output, string path)
    {
        MatchCollection found = Regex.Matches(output, Regex.Escape(path) + " \"([^\"]*)\"");
        return found.Count == 0 ? null : found[found.Count - 1].Groups[1].Value;
    }

    [Fact]
    public void Each_power_takes_effect_on_the_machines_loot()
    {
        string output = HostRun.Play("wait 5;click WidgetDebug on_debug_click;pick Resource...;pick Free Spins...;pick Subtract...;pick -1 Free Spins;"
            + "pick ...Go Back;pick ...Go Back;pick ...Go Back;click WidgetDebug on_debug_click;click WidgetMachine on_play_click;"
            + "wait 8;click WidgetDebug on_debug_click;pick World...;pick Clear;pick Specific...;pick Resource Capsules...;"
            + "pick ArcadeCapsuleTickets (5 to 10 Tickets);pick Spawn;pick ...Go Back;pick ...Go Back;pick ...Go Back;pick ...Go Back;"
            + "pick Powers...;pick Lightning Storm;wait 3;dump;pick ...Go Back;pick World...;pick Clear;pick ...Go Back;pick Powers...;"
            + "pick Uncommon Loot;pick Light Circle;pick Explosive Grabs;pick Tornado;wait 3;pick ...Go Back;pick Resource...;"
            + "pick XP...;dump;wait 8", JobSaveLoadTests.returning_player());

        string first = output.Substring(0, output.IndexOf("--- end ---"));
        Assert.Matches("^([5-9]|10)$", label(first, "HUDTop/Tickets/Amount"));
        Assert.Equal("0", label(first, "HUDTop/Level/Amount"));
        Assert.Contains("Drop-down List/XP: 15 ", output);
        Assert.DoesNotContain(" at Power", output);
        Assert.DoesNotContain(" at EffectTornado", output);
    }
}
