using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    [Fact]
    public void The_game_boots_to_the_hud_and_a_second_start_resumes_the_save()
    {
        string dir = HostRun.NewDataDir();
        string first = HostRun.Play("wait 5;dump", dir);
        Assert.Contains("--- Game Initialized ---", first);
        Assert.Contains("HUDTop/Gems/Amount", first);
        Assert.Contains("Sessions:num_played\t1", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
        // the device's advertiser id starts Leanplum, the metrics and AppsFlyer; the install keeps it
        string id = Regex.Match(first, "Metrics: initialized for user (\\S+)").Groups[1].Value;
        Assert.Contains("Plugins/Leanplum/ConnectSuccess", first);
        Assert.Contains("GCAppsFlyer.initialize(, " + id + ")", first);

        string second = HostRun.Play("wait 5", dir);
        Assert.Contains("--- Game Initialized ---", second);
        Assert.Contains("Sessions:num_played\t2", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
        Assert.Contains("Metrics: initialized for user " + id, second);
    }
}
