using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

// Plays the game as `dotnet run --project Host` does: the Host in a process of its own, fed commands on standard
// input, with its save in a folder of the test's own. Returns what it printed.
public static class HostRun
{
    // Into the Arcade machine, for a player past every tutorial whom the login reward popup greets.
    public const string INTO_THE_MACHINE_PAST_THE_LOGIN_REWARD = "wait 5;click PopupLoginReward dismiss;wait 2;click WidgetMachine on_play_click;wait 10";
    // Into the Arcade machine with the free spin used up by the debug menu, whose menu is then open.
    public const string IN_THE_MACHINE_WITH_THE_DEBUG_MENU = "wait 5;click WidgetDebug on_debug_click;pick Resource...;pick Free Spins...;"
        + "pick Subtract...;pick -1 Free Spins;pick ...Go Back;pick ...Go Back;pick ...Go Back;click WidgetDebug on_debug_click;"
        + "click WidgetMachine on_play_click;wait 8;click WidgetDebug on_debug_click;";
    // From the debug menu's top: the machine cleared, a tickets capsule spawned and struck by the lightning storm power.
    public const string LIGHTNING_STORM_ON_A_TICKETS_CAPSULE = "pick World...;pick Clear;pick Specific...;pick Resource Capsules...;"
        + "pick ArcadeCapsuleTickets (5 to 10 Tickets);pick Spawn;pick ...Go Back;pick ...Go Back;pick ...Go Back;pick ...Go Back;"
        + "pick Powers...;pick Lightning Storm;wait 3";

    public static string NewDataDir()
    {
        // A fresh folder per run, so the saves of tests running side by side never mix.
        string dir = Path.Combine(Path.GetTempPath(), "pc2-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Play(string commands, string data_dir = null)
    {
        // Runs the Host.dll copied next to the test assembly.
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        // Without data_dir the run starts from an empty save folder of its own.
        info.Environment["PC2_DATA_DIR"] = data_dir ?? NewDataDir();
        using (Process process = Process.Start(info))
        {
            // Standard error is drained in the background before input is written, so a full error
            // pipe cannot stall the Host while standard output is read.
            var error = process.StandardError.ReadToEndAsync();
            // Each ';' becomes one command line. The final quit ends the Host so that ReadToEnd
            // can return.
            process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
            // Closing input gives the Host end of file after its commands.
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit(120000);
            // Error text goes after all the printed output, not interleaved with it.
            return output + error.Result;
        }
    }

    // What each `dump` printed, in order.
    public static string[] dumps(string output)
    {
        // Singleline lets '.' cross newlines, and the lazy match stops at each dump's own end
        // marker.
        return Regex.Matches(output, "--- screen ---.*?--- end ---", RegexOptions.Singleline).Cast<Match>().Select(x => x.Value).ToArray();
    }

    // Every text the dumps in output show for the label at path, in order.
    public static string[] labels(string output, string path)
    {
        // The path may also match the tail of a longer path, and a quote inside a label's text
        // ends the match early.
        return Regex.Matches(output, Regex.Escape(path) + " \"([^\"]*)\"").Cast<Match>().Select(x => x.Groups[1].Value).ToArray();
    }

    // The last text shown for the label at path, or null.
    public static string label(string output, string path)
    {
        // Null when no dump showed the label.
        return labels(output, path).LastOrDefault();
    }
}
