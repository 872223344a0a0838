/*
 * Drives the game through HostRun.Play command scripts on a prepared save and checks the text
 * dumps of the interface it prints. Each test splits that output at the first echo of a chosen
 * command, so one assertion sees the state before the action and another sees the state after it.
 * The last test builds objectives directly in a reset TestWorld instead of playing, and counts the
 * events they raise.
 */
using System;
using Xunit;

// Missions: a slot's mission shows on its toast and in the missions popup, progresses with each acquisition, can be
// skipped for gems, pays its reward and is followed by the next mission.
public class JobMissionsTests
{
    /// <summary>
    /// Opens the debug widget, adds a claw, waits, then closes the widget, which counts as one
    /// acquisition.
    /// </summary>
    const string ADD_CLAW = "click WidgetDebug on_debug_click;pick Claw...;pick Add New Claw;wait 2;click WidgetDebug on_debug_click";

    [Fact]
    public void Skipping_a_mission_costs_gems_pays_its_reward_and_starts_the_next()
    {
        string output = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";click ToastMission on_click;wait 3;dump;click WidgetMission on_skip_click;wait 10;dump", SavedGame.player_past_every_tutorial(5));
        // The output echoes each command after "> ", so this index separates the popup dump taken
        // before the skip from everything after it.
        int skip = output.IndexOf("> click WidgetMission on_skip_click");

        Assert.Contains("PopupMissions/Mission0/Description \"Collect Any 6 Items\"", output.Substring(0, skip));
        Assert.Contains("PopupMissions/Mission0/SkipCost \"5\"", output.Substring(0, skip));
        // the second slot's mission, of another kind than the first's
        Assert.Contains("PopupMissions/Mission1/Description \"Collect 3 Sweets\"", output.Substring(0, skip));
        string after = output.Substring(skip);
        Assert.Contains("Gems/Amount \"10\"", after);
        // Either ticket total passes.
        Assert.Matches("Tickets/Amount \"(30|35)\"", after);
        Assert.Contains("PopupMissions/Mission0/Description \"Collect Any 8 Items\"", after);
    }

    [Fact]
    public void A_mission_progresses_with_each_acquisition_keeps_its_progress_in_the_save_and_pays_when_complete()
    {
        string dir = SavedGame.player_past_every_tutorial(5);
        Assert.Contains("ToastMission0/Label \"2 / 6\"", HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";" + ADD_CLAW + ";" + ADD_CLAW + ";wait 3;dump", dir));

        // The same save directory is reused, so the first dump still shows the 2 / 6 saved by the
        // previous run, and four more claws bring it to 6 / 6.
        string next = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";dump;" + string.Join(";", new[] { ADD_CLAW, ADD_CLAW, ADD_CLAW, ADD_CLAW }) + ";wait 10;dump", dir);
        // This finds the first of the four added claws, so the text before it is the dump taken on
        // entering the machine.
        int more = next.IndexOf("> click WidgetDebug");
        Assert.Contains("ToastMission0/Label \"2 / 6\"", next.Substring(0, more));
        Assert.Matches("Tickets/Amount \"(30|35)\"", next.Substring(more));
        Assert.Contains("PopupMissions/Mission0/Description \"Collect Any 8 Items\"", next.Substring(more));
    }

    [Fact]
    public void Reaching_the_slots_level_starts_its_first_mission()
    {
        string output = HostRun.Play("wait 5;click WidgetMachine on_play_click;wait 10;dump;click WidgetDebug on_debug_click;pick Resource...;pick XP...;" +
            "pick Add...;pick +100 XP;click WidgetDebug on_debug_click;wait 5;dump", SavedGame.player_past_every_tutorial(1));
        // This is the first debug click, the one that opens the XP menu, so the earlier text is
        // the level-one dump.
        int level_up = output.IndexOf("> click WidgetDebug");

        Assert.DoesNotContain("ToastMission0/Label", output.Substring(0, level_up));
        Assert.Contains("Level/Level \"2\"", output.Substring(level_up));
        // The first mission's target may be either 4 or 5.
        Assert.Matches("ToastMission0/Label \"0 / [45]\"", output.Substring(level_up));
    }

    [Fact]
    public void A_skipped_objective_counts_no_later_acquisition()
    {
        TestWorld.reset();
        PlayerResourceChangeData cost = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 5);
        ObjectiveBase[] objectives = { new ObjectiveAnyLoot("AnyLoot", cost, 6), new ObjectiveAnyClaw("AnyClaw", cost, 2) };
        int changes = 0, completions = 0;
        // The event is static, so only changes raised by these two objectives are counted.
        Action<ObjectiveBase> on_change = x => changes += Array.IndexOf(objectives, x) >= 0 ? 1 : 0;
        ObjectiveBase.on_objective_progress_change_event += on_change;
        foreach (ObjectiveBase objective in objectives)
        {
            objective.on_objective_completed_event += x => completions++;
            // With both skipped, the two counters should each stand at 2, one per objective.
            objective.skip(true);
        }

        // a claw capsule: one loot acquired, one claw added
        TestWorld.add<LootCapsuleClawPreset>(null, "Capsule", "m_data", new ClawSaveData()).on_acquisition(AcquisitionType.MissionReward);
        // This detaches the static handler so it does not outlive the test.
        ObjectiveBase.on_objective_progress_change_event -= on_change;
        // each reported its skip, and nothing more
        Assert.Equal(2, changes);
        Assert.Equal(2, completions);
    }
}
