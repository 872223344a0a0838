using Xunit;

// Powers, set off from the debug menu in the machine: the tornado pulls at the machine's loot, the lightning storm strikes
// a resource capsule (acquired: its tickets paid), the uncommon loot power spawns two 3-star prizes, the light circle
// acquires one, explosion and tornado run.
public class JobPowersTests
{
    [Fact]
    public void Each_power_takes_effect_on_the_machines_loot()
    {
        string output = HostRun.Play(HostRun.IN_THE_MACHINE_WITH_THE_DEBUG_MENU + "pick Powers...;pick Tornado;wait 6;pick ...Go Back;"
            + HostRun.LIGHTNING_STORM_ON_A_TICKETS_CAPSULE + ";dump;pick ...Go Back;"
            + "pick World...;pick Clear;pick ...Go Back;pick Powers...;pick Uncommon Loot;pick Light Circle;pick Explosive Grabs;pick Tornado;wait 3;pick ...Go Back;pick Resource...;"
            + "pick XP...;dump;wait 8", SavedGame.player());

        string first = HostRun.dumps(output)[0];
        Assert.Matches("^([5-9]|10)$", HostRun.label(first, "HUDTop/Tickets/Amount"));
        Assert.Equal("0", HostRun.label(first, "HUDTop/Level/Amount"));
        Assert.Contains("Drop-down List/XP: 15 ", output);
        Assert.DoesNotContain(" at Power", output);
        Assert.DoesNotContain(" at EffectTornado", output);
    }
}
