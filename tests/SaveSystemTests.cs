using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

public class SaveSystemTests
{
    // The game loaded anew, as by a new run of the program: fresh static state, its data in its own folder.
    sealed class Run : AssemblyLoadContext
    {
        private readonly Type m_save_system;

        public Run(string data_dir)
        {
            Environment.SetEnvironmentVariable("PC2_DATA_DIR", data_dir);
            m_save_system = LoadFromAssemblyName(new AssemblyName("Assembly-CSharp")).GetType("SaveSystem");
        }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            bool own = name.Name == "Assembly-CSharp" || name.Name == "UnityEngine" || name.Name == "Plugins";
            return own ? LoadFromAssemblyPath(path) : null;
        }

        public object call(string method, params object[] args)
        {
            return m_save_system.GetMethod(method).Invoke(null, args);
        }

        public void on_load_finished(Action<bool> listener)
        {
            m_save_system.GetEvent("on_load_game_state_finished_event").AddEventHandler(null, listener);
        }
    }

    static void in_data_dir(Action<string> test)
    {
        string dir = Path.Combine(Path.GetTempPath(), "pc2-save-" + Guid.NewGuid().ToString("N"));
        string old = Environment.GetEnvironmentVariable("PC2_DATA_DIR");
        try
        {
            test(dir);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PC2_DATA_DIR", old);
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
            Run first = new Run(dir);
            first.call("set_int", "Resources::CurrencyPremium", 250);
            first.call("set_float", "Volume", 0.5f);
            first.call("set_string", "Player::Name", "Ann");
            first.call("save_game_state", "GameState");

            Run second = new Run(dir);
            bool? loaded = null;
            second.on_load_finished(ok => loaded = ok);
            Assert.Equal(250, second.call("get_int", "Resources::CurrencyPremium", 0));
            Assert.Equal(0.5f, second.call("get_float", "Volume", 0f));
            Assert.Equal("Ann", second.call("get_string", "Player::Name", ""));
            Assert.True(loaded);
        });
    }

    [Fact]
    public void Fresh_install_loads_empty_and_succeeds()
    {
        in_data_dir(dir =>
        {
            Run run = new Run(dir);
            bool? loaded = null;
            run.on_load_finished(ok => loaded = ok);
            Assert.Equal(-1, run.call("get_int", "Resources::CurrencyPremium", -1));
            Assert.True(loaded);
        });
    }
}
