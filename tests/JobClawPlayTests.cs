using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Claw play, machines, prize lines and flyoffs, played through the Host. The stand-in has gravity but no contact: a
// grab carries its prize only when the game guarantees it (the first-grab tutorial, or the debug menu's claw cheat);
// the claw opens over the bin and the prize falls in.
public class JobClawPlayTests
{
    /// <summary>
    /// The coin bonus is collected first: without coins a grab does not start.
    /// </summary>
    const string TO_THE_ARCADE = "wait 5;click WidgetCollect collect;wait 1;click WidgetMachine on_play_click;wait 8;";
    const string GUARANTEE = "click WidgetDebug on_debug_click;pick Claw...;pick Cheats...;pick Guarantee;click WidgetDebug on_debug_click;";

    [Fact]
    public void The_first_grab_carries_the_prize_under_the_claw_to_the_bin_and_flies_its_rewards_home()
    {
        // the grab tutorial centres the claw on the closest prize (the cupcake) and its tap guarantees the grab
        string output = HostRun.Play(TO_THE_ARCADE + "dump;click TutorialHUDBottomGrab00 dismiss;wait 7;dump;wait 1;dump;wait 5;dump");
        string[] d = HostRun.dumps(output);

        Assert.Contains("[TutorialHUDBottomGrab00]", d[0]);
        // the cupcake is heard as it lands in the bin
        Assert.Contains("audio Standard \"ArcadeCupcake\"", d[1]);
        // The third dump, 1 s after the landing, still shows the XP flyoff.
        Assert.Equal("5 XP", HostRun.label(d[2], "FlyoffTextUp(Clone)/m_label"));
        Assert.Contains("Flyoffs/World/FlyoffPrizeLineXP", d[2]);
        // 45 coins remain after the grab's 5, which the metrics line below logs.
        Assert.Equal("45", HostRun.label(d[3], "HUDTop/Coins/Amount"));
        // 10 XP of the claw's first bonus and 5 XP of the cupcake in the bin
        Assert.Equal("15", HostRun.label(d[3], "HUDTop/Level/Amount"));
        // the cupcake's slot is ticked (its count gives way to the tick), the donut's still counts
        Assert.Equal("Cupcake", HostRun.label(d[3], "ToastPrizeLine/m_widget_prize_line/Prize0/Name"));
        Assert.Null(HostRun.label(d[3], "ToastPrizeLine/m_widget_prize_line/Prize0/Count"));
        Assert.Equal("0/1", HostRun.label(d[3], "ToastPrizeLine/m_widget_prize_line/Prize1/Count"));
        Assert.Contains("Metrics: [Info3] Resources/Coins/Spent: 5 {\"Source\":\"GrabPress\"}", output);
    }

    [Fact]
    public void The_joystick_steers_the_claw_to_the_prize_it_then_grabs()
    {
        // from the middle (over the cupcake) towards the donut at (2, 2); the spawn wave after it reuses the donut's object
        string[] d = HostRun.dumps(HostRun.Play(HostRun.INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD + ";" + GUARANTEE + "touch 640 360 Began;touch 740 460 Moved;"
            + "wait 1.2;touch 740 460 Ended;click HUDBottom on_grab_click;wait 12;dump", SavedGame.player_past_every_tutorial(3)));

        // Prize0 is the cupcake, left ungrabbed. The donut's slot is ticked, so it shows no count.
        Assert.Equal("0/1", HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/Prize0/Count"));
        Assert.Null(HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/Prize1/Count"));
        Assert.Equal("Donut", HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/Prize1/Name"));
        // the mission counts every loot acquired: the donut once
        Assert.Equal("1 / 5", HostRun.label(d[0], "ToastMission0/Label"));
    }

    [Fact]
    public void A_grab_without_the_coins_for_it_does_not_start()
    {
        // no coin bonus collected: the grab neither charges nor lowers the claw (a grab would give the claw's first bonus, 10 XP)
        string[] d = HostRun.dumps(HostRun.Play("wait 5;click WidgetMachine on_play_click;wait 8;click HUDBottom on_grab_click;wait 1;dump;wait 8;dump", SavedGame.player_past_the_wheel()));

        // No flyoff at all, so no bonus went off and no grab took place.
        Assert.DoesNotContain("FlyoffTextUp(Clone)", d[0]);
        Assert.Equal("0", HostRun.label(d[1], "HUDTop/Coins/Amount"));
        Assert.Equal("0", HostRun.label(d[1], "HUDTop/Level/Amount"));
    }

    [Fact]
    public void The_grip_detector_holds_the_world_objects_inside_it_and_reports_those_that_leave()
    {
        TestWorld.reset();
        // The grip's trigger sphere sits on a child of the claw's rigidbody.
        GameObject claw = new GameObject("Claw", typeof(Rigidbody)), tips = new GameObject("Grip", typeof(SphereCollider));
        tips.transform.parent = claw.transform;
        tips.GetComponent<SphereCollider>().isTrigger = true;
        ClawGripDetector grip = tips.AddComponent<ClawGripDetector>();
        // The prize and the wall both sit at the origin inside the sphere. Only the one on the
        // WorldObject layer is held.
        WorldObject prize = world_object("Prize", LayerMask.NameToLayer("WorldObject"));
        world_object("Wall", LayerMask.NameToLayer("MachineBoundaryWall"));
        WorldObject left = null;
        grip.on_object_exited_event += x => left = x;

        // One fixed step runs the trigger checks.
        PlayerLoop.Step(Time.fixedDeltaTime);
        Assert.Equal(new[] { prize }, grip.Collisions);
        Assert.True(grip.IsColliding);

        // 3 units off, outside the sphere's default radius, so the next step reports it leaving.
        prize.Position = new Vector3(3f, 0f, 0f);
        PlayerLoop.Step(Time.fixedDeltaTime);
        Assert.Same(prize, left);
        Assert.False(grip.IsColliding);
    }

    // A player past the prize wheel's tutorials who already holds these prizes ("ArcadeDonut", 1, ...).
    static string holding(params object[] prizes_and_counts)
    {
        string dir = SavedGame.player_past_the_wheel();
        // Even items are prize names, turned into keys, and odd items are counts: ("ArcadeDonut",
        // 1) gives "Prize::ArcadeDonut::Count", 1.
        SavedGame.edit(dir, prizes_and_counts.Select((x, i) => i % 2 == 0 ? "Prize::" + x + "::Count" : x).ToArray());
        return dir;
    }

    static WorldObject world_object(string name, int layer)
    {
        GameObject go = new GameObject(name, typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer));
        go.layer = layer;
        return go.AddComponent<WorldObject>();
    }

    [Fact]
    public void A_machine_unlocks_at_its_level_and_the_player_changes_machines_from_the_machine_screen()
    {
        string locked = HostRun.dumps(HostRun.Play("wait 5;dump", SavedGame.player_past_the_wheel(17)))[0];
        // At level 17 only the first machine has a Play button.
        Assert.Equal("Play", HostRun.label(locked, "Grid/Machine0/Play/Label"));
        Assert.Null(HostRun.label(locked, "Grid/Machine1/Play/Label"));

        // at level 18 the Boardwalk opens; back from the Arcade to the machines, then into the Boardwalk, whose grab costs 7
        string output = HostRun.Play(TO_THE_ARCADE + "key Escape;wait 2;dump;click WidgetMachine on_play_click 1;wait 10;click HUDBottom on_grab_click;"
            + "wait 1;dump", SavedGame.player_past_the_wheel(18));
        string[] d = HostRun.dumps(output);
        Assert.Equal("Play", HostRun.label(d[0], "Grid/Machine1/Play/Label"));
        // The setup runs once for each machine entered: Arcade, then Boardwalk.
        Assert.Equal(2, Regex.Matches(output, "--- Machine Setup End ---").Count);
        // The Boardwalk grab takes 7 coins where the Arcade's takes 5: 43 + 7 = 45 + 5.
        Assert.Equal("43", HostRun.label(d[1], "HUDTop/Coins/Amount"));
    }

    [Fact]
    public void Completing_the_line_trades_the_prizes_in_and_raises_its_bonus_level_as_far_as_the_counts_reach()
    {
        // holding 3 donuts, 3 lollipops and 2 cupcakes, a third cupcake reaches levels 1 (one of each) and 2 (two of each)
        string output = HostRun.Play(TO_THE_ARCADE + GUARANTEE + "click HUDBottom on_grab_click;wait 14;dump;key Escape;wait 1;click ToastPrizeLine on_click;wait 2;dump;"
            + "click WidgetPrize on_slot_click 4;wait 1;dump", holding("ArcadeCupcake", 2, "ArcadeDonut", 3, "ArcadeLollipop", 3));
        string[] d = HostRun.dumps(output);

        // Level 1 takes one of each and level 2 two more. The 3 held of each are all traded in, so
        // the next level asks 0 of 3.
        Assert.Equal("2", HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/m_level"));
        Assert.Equal("0/3", HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/Prize0/Count"));
        Assert.Equal("0/3", HostRun.label(d[0], "ToastPrizeLine/m_widget_prize_line/Prize2/Count"));
        Assert.Equal("2", HostRun.label(d[1], "PrizeLine0/BonusLevel/Rank1/Label"));
        // the screen's donut slot (after the toast's three) opens its info: the donuts all traded in, two stars
        Assert.Equal("Donut", HostRun.label(d[2], "PopupPrizeInfo/Title"));
        // Stars are numbered from 0, so two stars show Star0 and Star1 but no Star2.
        Assert.Contains("PopupPrizeInfo/Rarity/Stars/Star1", d[2]);
        Assert.DoesNotContain("PopupPrizeInfo/Rarity/Stars/Star2", d[2]);
    }

    [Fact]
    public void A_grab_that_levels_up_or_completes_the_machines_last_line_plays_out()
    {
        // the level-up starts the first mission during the cupcake's acquisition, which still lands it on the toast
        string dir = SavedGame.player_past_the_wheel();
        // At 0.9 of the level the grab's XP takes the player over to level 2.
        SavedGame.edit(dir, "Player::LevelProgress", 0.9f);
        string levelled = HostRun.Play(TO_THE_ARCADE + GUARANTEE + "click HUDBottom on_grab_click;wait 9;dump", dir);
        Assert.Equal("2", HostRun.label(levelled, "HUDTop/Level/Level"));
        Assert.Equal("Cupcake", HostRun.label(levelled, "ToastPrizeLine/m_widget_prize_line/Prize0/Name"));

        // a cupcake short of the last level: the line maxes out and its badge pops in, then the machine's completion is shared
        dir = SavedGame.player_past_every_tutorial(1);
        // With the line at level 5 and 13 of each needed, the 13th cupcake completes the machine's
        // last line.
        SavedGame.edit(dir, "Prize::ArcadeCupcake::Count", 12, "Prize::ArcadeDonut::Count", 13, "Prize::ArcadeLollipop::Count", 13, "Machine[2]::PrizeLine[1]::Level", 5);
        string complete = HostRun.Play(TO_THE_ARCADE + GUARANTEE + "click HUDBottom on_grab_click;wait 14;dump;wait 4;dump;click PopupFacebookShare on_confirm_click;wait 2", dir);
        Assert.Equal("6", HostRun.label(complete, "ToastPrizeLine/m_widget_prize_line/m_level"));
        // No stack frame in WidgetPrizeLine means the badge popped in without an exception.
        Assert.DoesNotContain(" at WidgetPrizeLine", complete);
        Assert.Equal("Arcade Completed!", HostRun.label(complete, "PopupFacebookShare/Message"));
        Assert.Contains("Facebook feed post by Player: Arcade Completed", complete);
    }
}
