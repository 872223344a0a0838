using UnityEngine;

// Automated play-testing (GCAutomation); not enabled in this build. Its log goes with the game's log.
public class Automation
{
    public bool IsEnabled { get; private set; }

    public static void log(string message)
    {
        Debug.Log("[Automation] " + message);
    }
}
