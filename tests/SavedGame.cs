using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

// The game loaded anew (its own statics, as another run of the program) over a data folder: tests prepare or edit the
// save there between two Host runs, as a tester would, or run the game itself in this process.
sealed class SavedGame : AssemblyLoadContext
{
    static readonly string[] FIRST_TUTORIALS = { "TutorialScreenMachine00", "TutorialScreenMachine01", "TutorialCurrencyLimited01",
        "TutorialHUDBottomGrab00", "TutorialHUDBottomGrab01", "TutorialJoystick00", "TutorialJoystick01", "TutorialToastPrizeLine00", "TutorialToastPrizeLine01" };
    static readonly string[] WHEEL_TUTORIALS = { "TutorialFreePrizeWheelSpin00", "TutorialScreenPrizeWheel00", "TutorialScreenPrizeWheel01" };

    SavedGame() : base(true) { }

    protected override Assembly Load(AssemblyName name)
    {
        bool own = name.Name == "Assembly-CSharp" || name.Name == "UnityEngine" || name.Name == "Plugins" || name.Name == "Host";
        return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    // Runs action over the game loaded anew with its data in dir.
    public static void run(string dir, Action<SavedGame> action)
    {
        string old = Environment.GetEnvironmentVariable("PC2_DATA_DIR");
        Environment.SetEnvironmentVariable("PC2_DATA_DIR", dir);
        try
        {
            action(new SavedGame());
        }
        finally
        {
            Environment.SetEnvironmentVariable("PC2_DATA_DIR", old);
        }
    }

    public Type type(string assembly, string name)
    {
        return LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name);
    }

    // Calls a static method of the game ("SaveSystem.set_int") or of the engine's PlayerPrefs ("PlayerPrefs.GetString").
    public object call(string method, params object[] args)
    {
        string[] parts = method.Split('.');
        Type owner = parts[0] == "PlayerPrefs" ? type("UnityEngine", "UnityEngine.PlayerPrefs") : type("Assembly-CSharp", parts[0]);
        return owner.GetMethods().First(x => x.Name == parts[1] && x.GetParameters().Length == args.Length).Invoke(null, args);
    }

    // Sets the keys to the values (int, float, bool, DateTime) and saves the game state where Main saves it.
    void save(params object[] keys_and_values)
    {
        for (int i = 0; i < keys_and_values.Length; i += 2)
        {
            object value = keys_and_values[i + 1];
            call(value is int ? "SaveSystem.set_int" : value is float ? "SaveSystem.set_float" : value is DateTime ? "SaveSystem.set_date" : "SaveSystem.set_bool", keys_and_values[i], value);
        }
        call("SaveSystem.save_game_state", "PrizeClaw2Save");
    }

    // A data folder with the saved game of a player past these tutorials, with these values.
    static string player_past(string[] tutorials, object[] keys_and_values)
    {
        string dir = HostRun.NewDataDir();
        edit(dir, tutorials.SelectMany(x => new object[] { "TutorialManager::" + x, true }).Concat(keys_and_values).ToArray());
        return dir;
    }

    // A player past the first tutorials, with these values ("Player::Level", 5, ...).
    public static string player(params object[] keys_and_values)
    {
        return player_past(FIRST_TUTORIALS, keys_and_values);
    }

    // A player past the first tutorials and the prize wheel's, at a level.
    public static string player_past_the_wheel(int level = 1)
    {
        return player_past(FIRST_TUTORIALS.Concat(WHEEL_TUTORIALS).ToArray(), new object[] { "Player::Level", level, "Player::LevelProgress", 0f });
    }

    // A player past the first session and every tutorial (as the debug menu's tutorial toggles leave them), at a level.
    public static string player_past_every_tutorial(int level)
    {
        string[] tutorials = typeof(TutorialBase).Assembly.GetTypes().Where(x => x != typeof(TutorialBase) && typeof(TutorialBase).IsAssignableFrom(x))
            .Select(x => x.ToString()).ToArray();
        return player_past(tutorials, new object[] { "Main::Session", 1, "Player::Level", level, "Player::LevelProgress", 0f });
    }

    // Sets keys of the save in dir to values (int, float, bool) and saves it.
    public static void edit(string dir, params object[] keys_and_values)
    {
        run(dir, game => game.save(keys_and_values));
    }

    public static bool get_bool(string dir, string key)
    {
        bool value = false;
        run(dir, game => value = (bool)game.call("SaveSystem.get_bool", key, false));
        return value;
    }

    // The next day: every date the save holds for the login (the check-ins, the last network date) a day earlier.
    public static void next_day(string dir)
    {
        run(dir, game =>
        {
            foreach (string key in new[] { "Main::LastCheckInDate", "LoginRewardManager::LastCheckIn" })
            {
                game.call("SaveSystem.set_date", key, ((DateTime)game.call("SaveSystem.get_date", key, default(DateTime))).AddDays(-1));
            }
            const string NETWORK = "NetworkStateManager::LastNetworkDate";
            long date = long.Parse((string)game.call("PlayerPrefs.GetString", NETWORK, "0"));
            game.call("PlayerPrefs.SetString", NETWORK, DateTime.FromBinary(date).AddDays(-1).ToBinary().ToString());
            game.call("PlayerPrefs.Save");
            game.save();
        });
    }
}
