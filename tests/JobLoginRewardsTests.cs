using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

// Edits a run's save between two Host runs, as a tester would: the game's own SaveSystem and the engine's PlayerPrefs,
// loaded anew for the folder, read and set keys ("SaveSystem.set_int", "PlayerPrefs.GetString", ...); Dispose saves
// the game state where Main saves it.
sealed class JobSave : AssemblyLoadContext, IDisposable
{
    readonly string m_old = Environment.GetEnvironmentVariable("PC2_DATA_DIR");

    public JobSave(string dir)
    {
        Environment.SetEnvironmentVariable("PC2_DATA_DIR", dir);
    }

    protected override Assembly Load(AssemblyName name)
    {
        bool own = name.Name == "Assembly-CSharp" || name.Name == "UnityEngine" || name.Name == "Plugins";
        return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    public object call(string method, params object[] args)
    {
        string[] parts = method.Split('.');
        Type type = LoadFromAssemblyName(new AssemblyName(parts[0] == "PlayerPrefs" ? "UnityEngine" : "Assembly-CSharp"))
            .GetType(parts[0] == "PlayerPrefs" ? "UnityEngine.PlayerPrefs" : parts[0]);
        return type.GetMethods().First(x => x.Name == parts[1] && x.GetParameters().Length == args.Length).Invoke(null, args);
    }

    public void Dispose()
    {
        call("SaveSystem.save_game_state", "PrizeClaw2Save");
        Environment.SetEnvironmentVariable("PC2_DATA_DIR", m_old);
    }

    // A player past the first session and every tutorial (as the debug menu's tutorial toggles leave them), at a level.
    public static string played(int level)
    {
        string dir = HostRun.NewDataDir();
        using (JobSave save = new JobSave(dir))
        {
            save.call("SaveSystem.set_int", "Main::Session", 1);
            save.call("SaveSystem.set_int", "Player::Level", level);
            save.call("SaveSystem.set_float", "Player::LevelProgress", 0f);
            foreach (Type type in typeof(TutorialBase).Assembly.GetTypes().Where(x => x != typeof(TutorialBase) && typeof(TutorialBase).IsAssignableFrom(x)))
            {
                save.call("SaveSystem.set_bool", "TutorialManager::" + type, true);
            }
        }
        return dir;
    }

    // The next day: every date the save holds for the login (the check-ins, the last network date) a day earlier.
    public static void next_day(string dir)
    {
        using (JobSave save = new JobSave(dir))
        {
            foreach (string key in new[] { "Main::LastCheckInDate", "LoginRewardManager::LastCheckIn" })
            {
                save.call("SaveSystem.set_date", key, ((DateTime)save.call("SaveSystem.get_date", key, default(DateTime))).AddDays(-1));
            }
            const string NETWORK = "NetworkStateManager::LastNetworkDate";
            long date = long.Parse((string)save.call("PlayerPrefs.GetString", NETWORK, "0"));
            save.call("PlayerPrefs.SetString", NETWORK, DateTime.FromBinary(date).AddDays(-1).ToBinary().ToString());
            save.call("PlayerPrefs.Save");
        }
    }
}

// The daily check-in: the login reward popup shows the slot the day gave.
public class JobLoginRewardsTests
{
    const string OPEN = "wait 5;dump";

    [Fact]
    public void The_first_login_gives_the_first_slot_and_the_next_day_the_second()
    {
        string dir = JobSave.played(3);
        Assert.Contains("PopupLoginReward/Message \"You won 30 Coins!", HostRun.Play(OPEN, dir));

        JobSave.next_day(dir);
        string second = HostRun.Play(OPEN + ";click PopupLoginReward dismiss;wait 5;dump", dir);
        Assert.Contains("PopupLoginReward/Message \"You won 40 Tickets!", second);
        Assert.Contains("Tickets/Amount \"40\"", second);
    }

    [Fact]
    public void The_slots_start_again_after_the_last_or_a_missed_day_and_a_player_below_the_level_gets_none()
    {
        string dir = JobSave.played(3);
        HostRun.Play(OPEN, dir);
        JobSave.next_day(dir);
        HostRun.Play(OPEN, dir);
        JobSave.next_day(dir);
        Assert.Contains("PopupLoginReward/Message \"You won 10 Gems!", HostRun.Play(OPEN + ";wait 10", dir));
        JobSave.next_day(dir);
        Assert.Contains("PopupLoginReward/Message \"You won 30 Coins!", HostRun.Play(OPEN, dir));
        JobSave.next_day(dir);
        JobSave.next_day(dir);
        Assert.Contains("PopupLoginReward/Message \"You won 30 Coins!", HostRun.Play(OPEN, dir));

        Assert.DoesNotContain("PopupLoginReward", HostRun.Play(OPEN, JobSave.played(1)));
    }
}
