using System;
using System.IO;
using Xunit;

public class SaveSystemTests
{
    static void on_load_finished(SavedGame game, Action<bool> listener)
    {
        game.type("Assembly-CSharp", "SaveSystem").GetEvent("on_load_game_state_finished_event").AddEventHandler(null, listener);
    }

    // A data folder of the test's own, not made yet (a fresh install), removed afterwards.
    static void in_data_dir(Action<string> test)
    {
        string dir = Path.Combine(Path.GetTempPath(), "pc2-save-" + Guid.NewGuid().ToString("N"));
        try
        {
            test(dir);
        }
        finally
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }
    }

    [Fact]
    public void Saved_state_is_loaded_by_the_next_run()
    {
        in_data_dir(dir =>
        {
            SavedGame.run(dir, first =>
            {
                first.call("SaveSystem.set_int", "Resources::CurrencyPremium", 250);
                first.call("SaveSystem.set_float", "Volume", 0.5f);
                first.call("SaveSystem.set_string", "Player::Name", "Ann");
                first.call("SaveSystem.save_game_state", "GameState");
            });

            SavedGame.run(dir, second =>
            {
                bool? loaded = null;
                on_load_finished(second, ok => loaded = ok);
                Assert.Equal(250, second.call("SaveSystem.get_int", "Resources::CurrencyPremium", 0));
                Assert.Equal(0.5f, second.call("SaveSystem.get_float", "Volume", 0f));
                Assert.Equal("Ann", second.call("SaveSystem.get_string", "Player::Name", ""));
                Assert.True(loaded);
            });
        });
    }

    [Fact]
    public void Fresh_install_loads_empty_and_succeeds()
    {
        in_data_dir(dir => SavedGame.run(dir, run =>
        {
            bool? loaded = null;
            on_load_finished(run, ok => loaded = ok);
            Assert.Equal(-1, run.call("SaveSystem.get_int", "Resources::CurrencyPremium", -1));
            Assert.True(loaded);
        }));
    }
}
