/*
 * Two tests check when capsules unlock and what they give. The first drives the game through the
 * Host from the debug menu and reads the labels of its dumps. The second builds a Player and
 * CapsuleLock objects directly and checks IsUnlocked against the player's level and the static
 * Statistics.NumGrabAttempts, which it saves first and puts back in a finally block so later tests
 * see the old count.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Capsules, driven from the debug menu in the machine: the resource capsule's lock opens after 5 grabs (random spawns
// skip it until then); a boost capsule acquired (by the light circle power) opens into its boost; a mystery reward
// capsule acquired shows PopupMysteryReward with its reward, which the player declines.
public class JobCapsulesTests
{
    [Fact]
    public void Capsules_unlock_by_grabs_and_open_into_their_rewards()
    {
        string output = HostRun.Play(HostRun.IN_THE_MACHINE_WITH_THE_DEBUG_MENU + "pick World...;pick Clear;pick Spawn...;pick Resource Capsule;pick ...Go Back;"
            + "pick Specific...;pick Resource Capsules...;pick ArcadeCapsuleTickets (5 to 10 Tickets);dump;pick ...Go Back;pick ...Go Back;"
            + "pick ...Go Back;pick ...Go Back;pick Statistics...;pick Grabs: 0;pick +10 Grabs;pick ...Go Back;"
            + "click WidgetDebug on_down_click;pick ...Go Back;pick World...;pick Spawn...;pick Resource Capsule;pick ...Go Back;"
            + "pick Specific...;pick Resource Capsules...;pick ArcadeCapsuleTickets (5 to 10 Tickets);dump;pick ...Go Back;pick ...Go Back;"
            + "pick ...Go Back;pick Clear;pick Specific...;pick Boost Capsules...;pick ArcadeCapsuleMagnet (MagnetClaw);pick Spawn;"
            + "pick ...Go Back;pick ...Go Back;pick ...Go Back;pick ...Go Back;pick Powers...;pick Light Circle;wait 3;dump;pick ...Go Back;"
            + "pick World...;pick Clear;pick Specific...;pick Mystery Reward Capsule...;pick ArcadeCapsuleMystery (ArcadeCapsuleMystery);"
            + "pick Spawn;pick ...Go Back;pick ...Go Back;pick ...Go Back;pick ...Go Back;pick Powers...;pick Light Circle;"
            + "click WidgetDebug on_debug_click;wait 10;click HUDBottom on_prizes_click;wait 1;click HUDTop on_back_click;wait 3;dump;"
            + "click PopupMysteryReward on_decline_click;wait 2;dump", SavedGame.player());

        // Each quoted "5 to 10 Tickets: N" entry comes from one of the two dumps of the spawn
        // list: 0 before the +10 grabs and 1 after them.
        string[] counts = Regex.Matches(output, "\"(5 to 10 Tickets: \\d+)\"").Cast<Match>().Select(x => x.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "5 to 10 Tickets: 0", "5 to 10 Tickets: 1" }, counts);
        // Index 2 is the dump taken 3 seconds after the light circle acquires the magnet capsule,
        // by which time the boost's timer is running.
        string[] magnet = HostRun.labels(output, "HUDBottom/BoostMagnetClaw/m_timer");
        Assert.Equal("0:00", magnet[0]);
        Assert.Equal("0:58", magnet[2]);
        Assert.Equal(new[] { "5 Gems" }, HostRun.labels(output, "PopupMysteryReward/Reward"));
        // Only the text after the last screen marker is checked, because earlier dumps still show
        // the popup before it is declined.
        Assert.DoesNotContain("[PopupMysteryReward]", output.Substring(output.LastIndexOf("--- screen ---")));
    }

    [Fact]
    public void A_capsule_lock_opens_at_its_level_unless_it_counts_grabs_and_stays_open_once_forced()
    {
        TestWorld.reset();
        // The object starts inactive so that adding Player does not run its start-up code before
        // the two private lists below are filled with empty instances; SetActive(true) then runs
        // it.
        GameObject go = new GameObject("Player");
        go.SetActive(false);
        Player player = go.AddComponent<Player>();
        foreach (string name in new[] { "m_manual_definitions", "m_multiplier_definitions" })
        {
            FieldInfo list = typeof(Player).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            list.SetValue(player, Activator.CreateInstance(list.FieldType));
        }
        go.SetActive(true);
        typeof(Player).GetField("m_level", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(player, 3);
        int grabs = Statistics.NumGrabAttempts;
        try
        {
            Statistics.NumGrabAttempts = 4;
            // The player's level is 3, so unlock level 3 passes and unlock level 4 does not.
            Assert.True(new CapsuleLock { UnlockLevel = 3 }.IsUnlocked);
            Assert.False(new CapsuleLock { UnlockLevel = 4 }.IsUnlocked);
            // A resource lock that counts 5 grabs stays shut at 4 grabs even though its level 2 is
            // below the player's.
            CapsuleLock by_grabs = lock_of(CapsuleType.Resource, 5);
            by_grabs.UnlockLevel = 2;
            Assert.False(by_grabs.IsUnlocked);
            Statistics.NumGrabAttempts = 5;
            Assert.True(by_grabs.IsUnlocked);

            // Setting IsUnlocked to true opens the lock even though its level 9 is above the
            // player's 3.
            CapsuleLock forced = new CapsuleLock { UnlockLevel = 9 };
            forced.IsUnlocked = true;
            Assert.True(forced.IsUnlocked);
        }
        finally
        {
            Statistics.NumGrabAttempts = grabs;
        }
    }

    /// <summary>
    /// Sets the private capsule type and grab count by reflection, so the lock counts grabs without
    /// any scene data.
    /// </summary>
    static CapsuleLock lock_of(CapsuleType type, int grabs)
    {
        CapsuleLock capsule_lock = new CapsuleLock();
        typeof(CapsuleLock).GetField("m_capsule_type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(capsule_lock, type);
        typeof(CapsuleLock).GetField("m_unlock_grabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(capsule_lock, grabs);
        return capsule_lock;
    }
}
