/*
 * Tests of the debug tools, most played through the Host by opening WidgetDebug and picking
 * drop-down items by their labels; "...Go Back" climbs one menu level and on_down_click pages
 * through long lists. The Bezier test instead steps the player loop frame by frame by hand. The
 * last test uses reflection to find and run the UnitTest methods in the game's assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The debug menu (WidgetDebug), the automated claw (ClawAutomation, BezierPath), the automation data request menu and
// the maker's unit tests, driven as a tester drives them: the menu's drop-down list is opened and its items are picked.
public class JobDebugMenuTests
{
    const string OPEN = "wait 5;click WidgetDebug on_debug_click;";

    [Fact]
    public void The_debug_menu_adds_resources_toggles_cheats_shows_the_fps_logs_the_ab_values_and_levels_up_to_unlock_a_machine()
    {
        string output = HostRun.Play(OPEN + "dump;pick Resource...;pick Tickets...;pick Add...;pick +100 Tickets;pick ...Go Back;pick ...Go Back;" +
            "pick ...Go Back;pick System...;pick Info...;pick FPS;wait 2;pick ...Go Back;pick ...Go Back;pick Claw...;pick Cheats...;pick Guarantee;dump;" +
            "pick ...Go Back;pick ...Go Back;pick Plugins...;pick Leanplum...;pick Log ABVariables as seen by game;pick ...Go Back;pick ...Go Back;" +
            "pick Resource...;pick XP...;pick Set Level...;click WidgetDebug on_down_click;pick 18;wait 5;dump;click WidgetDebug on_debug_click;" +
            "click WidgetDebug on_down_click;click WidgetDebug on_down_click;pick ...Go Back;pick ...Go Back;pick ...Go Back;pick PrizeLines...;pick Specific...;dump");

        Assert.Contains("WidgetDebug/PopupList/Drop-down List/System... \"System...\"", output);
        Assert.Equal("100", HostRun.label(output, "HUDTop/Tickets/Amount"));
        // A picked toggle shows this prefix on its label; the Automate test later picks the
        // prefixed label to turn automation off, and the plain label then returns.
        Assert.Contains("Drop-down List/[92CD00]Guarantee", output);
        Assert.Equal("Fps: 30.00\nAvg: 30.00\nLow: 30.00", HostRun.label(output, "WidgetDebug/m_label_info"));
        Assert.Contains("ABTestManager: StartingGemAmount = 15", output);
        Assert.Equal("18", HostRun.label(output, "HUDTop/Level/Level"));
        Assert.Contains("Drop-down List/Boardwalk... \"Boardwalk...\"", output);
        // No stack frame from WidgetDebug may appear anywhere in the output.
        Assert.DoesNotContain("at WidgetDebug.", output);
    }

    [Fact]
    public void A_sub_menu_opened_from_a_later_page_of_a_long_menu_lists_its_entries_from_the_top()
    {
        // "Grabs: 0" is reached only after paging down, and the sub-menu it opens must still start
        // with its first entry, "+10 Grabs".
        string output = HostRun.Play(OPEN + "pick Statistics...;click WidgetDebug on_down_click;pick Grabs: 0;dump");

        Assert.Contains("Drop-down List/+10 Grabs \"+10 Grabs\"", output);
    }

    [Fact]
    public void Delete_data_and_quit_ends_the_run_and_the_next_start_is_a_new_player()
    {
        string dir = SavedGame.player();
        // The run ends during Delete Data & Quit, so no screen dump follows it.
        string wiped = HostRun.Play(OPEN + "pick Resource...;pick Tickets...;pick Add...;pick +100 Tickets;pick ...Go Back;pick ...Go Back;" +
            "pick ...Go Back;pick System...;pick Delete Data & Quit;wait 1;dump", dir);
        Assert.DoesNotContain("--- screen ---", wiped);

        // The same save folder now starts a new player: the first tutorial is shown and the 100
        // tickets added earlier are gone.
        string next = HostRun.Play("wait 5;dump", dir);
        Assert.Contains("[TutorialScreenMachine01]", next);
        Assert.Equal("0", HostRun.label(next, "HUDTop/Tickets/Amount"));
    }

    [Fact]
    public void Automate_plays_the_claw_by_itself_until_it_is_stopped()
    {
        // Grab Attempts is switched on in the info panel so that each dump prints the count.
        string output = HostRun.Play("wait 5;click WidgetCollect collect;wait 3;click WidgetMachine on_play_click;wait 10;" +
            "click TutorialFreePrizeWheelSpin00 dismiss;wait 3;click ScreenPrizeWheel dismiss;wait 3;click TutorialScreenPrizeWheel00 dismiss;wait 3;" +
            "click WidgetDebug on_debug_click;pick System...;pick Info...;pick Grab Attempts;pick ...Go Back;pick ...Go Back;" +
            "pick World...;pick Spawn...;pick Prize;pick Prize;pick Capsule;pick ...Go Back;pick ...Go Back;" +
            "pick Claw...;pick Automate...;pick Dismiss UI;pick Automate;wait 30;dump;" +
            "click WidgetDebug on_debug_click;pick [92CD00]Automate;wait 1;dump;wait 30;dump", SavedGame.player());

        string[] grabs = Regex.Matches(output, "Grab Attempts: (\\d+)").Cast<Match>().Select(x => x.Groups[1].Value).ToArray();
        // These are the counts from the last three dumps: after 30 seconds of automation it must
        // be above 0, and after automation is stopped it must stay the same over the next 30
        // seconds.
        Assert.True(int.Parse(grabs[grabs.Length - 3]) > 0, output);
        Assert.Equal(grabs[grabs.Length - 2], grabs[grabs.Length - 1]);
        Assert.Contains("Drop-down List/Automate \"Automate\"", output);
        Assert.Contains("[Automation] --- Machine Setup End ---", output);
    }

    [Fact]
    public void A_bezier_path_carries_its_target_through_the_control_point_to_the_end_and_then_finishes()
    {
        TestWorld.reset();
        BezierPath path = new GameObject("Path").AddComponent<BezierPath>();
        path.Target = new GameObject("Target").transform;
        path.Points = new[] { new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0) };
        int finished = 0;
        // The end point (4, 0, 0) overrides the last of the path's points, and the callback below
        // counts how many times the path reports that it finished.
        BezierPath.Options options = new BezierPath.Options { duration = 1, end = (Vector3?)new Vector3(4, 0, 0) };
        options.on_finished_event += () => finished++;

        PlayerLoop.Step(1f / 30f); // a frame's delta time, as play takes its first step with it
        path.play(options);
        float highest = 0;
        // 45 frames of 1/30 s last 1.5 s, longer than the 1 s duration; Playing must hold for at
        // least the first 11 frames.
        for (int i = 0; i < 45; i++)
        {
            PlayerLoop.Step(1f / 30f);
            highest = Mathf.Max(highest, path.Target.localPosition.y);
            Assert.True(path.Playing || i > 10);
        }
        // the middle stretch bends towards the control point (1, 1): at its height, half way between the two midpoints
        Assert.InRange(highest, 0.7f, 0.76f);
        // When the path finishes, the target sits exactly at the end point, the callback has run
        // once, and the path's object is deactivated.
        Assert.Equal(new Vector3(4, 0, 0), path.Target.localPosition);
        Assert.Equal(1, finished);
        Assert.False(path.Playing);
        Assert.False(path.gameObject.activeSelf);
    }

    [Fact]
    public void The_automation_tools_data_requests_are_answered_with_the_screen_and_the_resources_the_hud_shows()
    {
        string output = HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";click HUDBottom on_grab_click;wait 15;dump;" +
            "request resources;request screens;request coins", SavedGame.player_past_every_tutorial(3));

        // The answers must repeat the numbers the HUD shows after the grab, so both are read from
        // the same output.
        Assert.Matches("  Coins:\n    TotalCount: \\d+\n    CurrentCount: " + HostRun.label(output, "HUDTop/Coins/Amount") + "\n", output);
        Assert.Contains("  XP:\n    CurrentLevel: " + HostRun.label(output, "HUDTop/Level/Level") + "\n    TotalXP: " + HostRun.label(output, "HUDTop/Level/Amount") + "\n", output);
        Assert.Contains("screens:\n  CurrentScreen: ScreenMachineArcade\n", output);
        // "coins" is not a known request, so the Host writes this line instead of an answer.
        Assert.Contains("no answer to the request coins", output);
    }

    [Fact]
    public void The_makers_unit_tests_pass()
    {
        int run = 0;
        foreach (Type type in typeof(UnitTest).Assembly.GetTypes())
        {
            // Only concrete subclasses of UnitTest.TestCase are created, each through its
            // parameterless constructor.
            if (!type.IsAbstract && type.IsSubclassOf(typeof(UnitTest.TestCase)))
            {
                object test_case = Activator.CreateInstance(type);
                foreach (MethodInfo method in type.GetMethods())
                {
                    if (method.IsDefined(typeof(UnitTest.UnitTestMethod), false))
                    {
                        // A failing unit test throws here, wrapped by reflection, and that fails
                        // this test.
                        method.Invoke(test_case, null);
                        run++;
                    }
                }
            }
        }
        // Expecting exactly 2 methods keeps the test from passing when none are found.
        Assert.Equal(2, run);
    }
}
