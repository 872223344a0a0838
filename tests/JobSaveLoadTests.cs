using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

public class JobSaveLoadTests
{
    static readonly string[] CORE_TUTORIALS = { "TutorialScreenMachine00", "TutorialScreenMachine01", "TutorialCurrencyLimited01",
        "TutorialHUDBottomGrab00", "TutorialHUDBottomGrab01", "TutorialJoystick00", "TutorialJoystick01", "TutorialToastPrizeLine00", "TutorialToastPrizeLine01" };

    // The game loaded anew (fresh statics) with its data in dir, as an earlier run of the program.
    sealed class EarlierRun : AssemblyLoadContext
    {
        public EarlierRun() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            bool own = name.Name == "Assembly-CSharp" || name.Name == "UnityEngine" || name.Name == "Plugins";
            return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    // A data folder holding the game state of a player who finished the first tutorials (and those named), saved as the game saves it.
    public static string returning_player(int level = 1, float progress = 0f, params string[] tutorials_done)
    {
        string dir = HostRun.NewDataDir();
        string old = Environment.GetEnvironmentVariable("PC2_DATA_DIR");
        Environment.SetEnvironmentVariable("PC2_DATA_DIR", dir);
        try
        {
            Type save = new EarlierRun().LoadFromAssemblyName(new AssemblyName("Assembly-CSharp")).GetType("SaveSystem");
            foreach (string tutorial in CORE_TUTORIALS.Concat(tutorials_done))
            {
                save.GetMethod("set_bool").Invoke(null, new object[] { "TutorialManager::" + tutorial, true });
            }
            save.GetMethod("set_int").Invoke(null, new object[] { "Player::Level", level });
            save.GetMethod("set_float").Invoke(null, new object[] { "Player::LevelProgress", progress });
            save.GetMethod("save_game_state").Invoke(null, new object[] { "PrizeClaw2Save" });
        }
        finally
        {
            Environment.SetEnvironmentVariable("PC2_DATA_DIR", old);
        }
        return dir;
    }

    static string coins(string output)
    {
        int at = output.LastIndexOf("HUDTop/Coins/Amount \"");
        return output.Substring(at + 21, output.IndexOf('"', at + 21) - at - 21);
    }

    [Fact]
    public void A_returning_players_progress_is_saved_and_resumed_by_the_next_start()
    {
        string dir = returning_player();
        string first = HostRun.Play("wait 5;click WidgetCollect collect;wait 3;dump", dir);
        Assert.DoesNotContain("[Tutorial", first);
        string collected = coins(first);
        Assert.NotEqual("0", collected);

        string second = HostRun.Play("wait 5;dump", dir);
        Assert.Equal(collected, coins(second));
        Assert.DoesNotContain("[Tutorial", second);
    }

    [Fact]
    public void A_new_player_is_not_saved_before_the_first_tutorials_end()
    {
        string dir = HostRun.NewDataDir();
        string first = HostRun.Play("wait 5;click WidgetCollect collect;wait 3;dump", dir);
        Assert.Contains("[TutorialScreenMachine00]", first);
        Assert.NotEqual("0", coins(first));

        string second = HostRun.Play("wait 5;dump", dir);
        Assert.Contains("[TutorialScreenMachine01]", second);
        Assert.Equal("0", coins(second));
    }
}
