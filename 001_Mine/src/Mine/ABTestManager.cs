using System;
using System.Collections.Generic;
using System.Text.Json;
using LeanplumSDK;
using UnityEngine;

/// <summary>
/// Runs the A/B tests through Leanplum: starts the service, tells when its variables are downloaded, and reports
/// the player's progress states to it.
/// </summary>
public class ABTestManager : Singleton<ABTestManager>
{
    public static event Action OnDownloadsFinished;

    public void set_network_timeout(int start_timeout_seconds, int download_timeout_seconds)
    {
        Leanplum.SetNetworkTimeout(start_timeout_seconds, download_timeout_seconds);
    }

    public void initialize(string user_id)
    {
        Leanplum.Start(user_id, on_start_listener);
    }

    public void advance_to_state(string state)
    {
        Leanplum.AdvanceTo(state);
    }

    private void on_start_listener(bool success)
    {
        if (!success)
        {
            return;
        }

        ABVariables.initialize();
        if (OnDownloadsFinished != null)
        {
            OnDownloadsFinished();
        }
    }

    public static void debug_log_variable_values()
    {
        foreach (ABVariableBase variable in ABVariableBase.AllVariables)
        {
            Debug.Log("ABTestManager: " + variable.Name + " = " + JsonSerializer.Serialize(variable.BoxedValue));
        }
    }

    // All variables as one JSON object, cut into pieces of at most char_limit characters.
    public static List<string> get_all_variables_as_json(int char_limit)
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        foreach (ABVariableBase variable in ABVariableBase.AllVariables)
        {
            values[variable.Name] = variable.BoxedValue;
        }

        string json = JsonSerializer.Serialize(values);
        List<string> lines = new List<string>();
        for (int i = 0; i < json.Length; i += char_limit)
        {
            lines.Add(json.Substring(i, Math.Min(char_limit, json.Length - i)));
        }
        return lines;
    }
}
