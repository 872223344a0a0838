using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

// Ads: the rewarded video of the free gems popup, and interstitials at their placements.
public class JobAdsTests
{
    static readonly string[] CORE_TUTORIALS = { "TutorialScreenMachine00", "TutorialScreenMachine01", "TutorialCurrencyLimited01",
        "TutorialHUDBottomGrab00", "TutorialHUDBottomGrab01", "TutorialJoystick00", "TutorialJoystick01", "TutorialToastPrizeLine00", "TutorialToastPrizeLine01" };

    sealed class EarlierRun : AssemblyLoadContext
    {
        public EarlierRun() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            bool own = name.Name == "Assembly-CSharp" || name.Name == "UnityEngine" || name.Name == "Plugins";
            return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    // Runs action on the game's SaveSystem loaded anew, as another run of the program, over the data folder dir.
    public static object with_save(string dir, Func<Type, object> action)
    {
        string old = Environment.GetEnvironmentVariable("PC2_DATA_DIR");
        Environment.SetEnvironmentVariable("PC2_DATA_DIR", dir);
        try
        {
            return action(new EarlierRun().LoadFromAssemblyName(new AssemblyName("Assembly-CSharp")).GetType("SaveSystem"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PC2_DATA_DIR", old);
        }
    }

    // A data folder with the saved game state of a player past the first tutorials, with these values (int, float, bool).
    public static string saved_player(params object[] keys_and_values)
    {
        string dir = HostRun.NewDataDir();
        with_save(dir, save =>
        {
            foreach (string tutorial in CORE_TUTORIALS)
            {
                save.GetMethod("set_bool").Invoke(null, new object[] { "TutorialManager::" + tutorial, true });
            }
            for (int i = 0; i < keys_and_values.Length; i += 2)
            {
                string setter = keys_and_values[i + 1] is int ? "set_int" : keys_and_values[i + 1] is float ? "set_float" : "set_bool";
                save.GetMethod(setter).Invoke(null, new[] { keys_and_values[i], keys_and_values[i + 1] });
            }
            return save.GetMethod("save_game_state").Invoke(null, new object[] { "PrizeClaw2Save" });
        });
        return dir;
    }

    public static bool saved_bool(string dir, string key)
    {
        return (bool)with_save(dir, save => save.GetMethod("get_bool").Invoke(null, new object[] { key, false }));
    }

    public static string label(string output, string path)
    {
        int at = output.LastIndexOf(path + " \"");
        return at < 0 ? null : output.Substring(at + path.Length + 2, output.IndexOf('"', at + path.Length + 2) - at - path.Length - 2);
    }

    [Fact]
    public void A_watched_video_grants_the_popups_gems()
    {
        string output = HostRun.Play("wait 8;click WidgetMachine on_play_click;wait 5;click HUDBottom on_free_currency_premium_click;wait 1;dump;" +
            "click PopupWatchVideos on_watch_click;wait 10;dump");

        Assert.Contains("PopupWatchVideos/m_label_amount \"4 Gems\"", output);
        Assert.Contains("Monetization/Video/RewardGranted: 1", output);
        Assert.Equal("19", label(output, "HUDTop/Gems/Amount"));
    }

    // From level 4 on, an interstitial shows as the machines screen opens; closing the shop within the 30 seconds of
    // cooldown (of the machine's clock, which the simulated time does not move) shows none; quitting shows the on-quit
    // one and then ends the game. A new player sees none while playing.
    [Fact]
    public void Interstitials_show_at_their_placements_past_the_unlock_level_and_cooldown()
    {
        string play = "wait 10;click PopupStarterPack dismiss;wait 2;click HUDTop on_add_currency_premium_click;wait 1;key Escape;wait 2;dump";
        string veteran = HostRun.Play(play + ";key Escape;wait 1;click PopupQuit quit;wait 2;dump", saved_player("Player::Level", 5, "Player::LevelProgress", 0f));
        string beginner = HostRun.Play(play);
        string[] shows = veteran.Split(new[] { "Ads/Interstitial/Displayed" }, StringSplitOptions.None);
        string[] dumps = veteran.Split(new[] { "--- screen ---" }, StringSplitOptions.None);

        Assert.Equal(3, shows.Length);
        Assert.Contains("> click PopupQuit quit", shows[1]);
        Assert.DoesNotContain("ScreenShop", dumps[1]);
        Assert.Equal(2, dumps.Length);
        Assert.DoesNotContain("Ads/Interstitial/Displayed", beginner);
    }
}
