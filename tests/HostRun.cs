using System;
using System.Diagnostics;
using System.IO;

// Plays the game as `dotnet run --project Host` does: the Host in a process of its own, fed commands on standard
// input, with its save in a folder of the test's own. Returns what it printed.
public static class HostRun
{
    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "pc2-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Play(string commands, string data_dir = null)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["PC2_DATA_DIR"] = data_dir ?? NewDataDir();
        using (Process process = Process.Start(info))
        {
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit(120000);
            return output + error.Result;
        }
    }
}
