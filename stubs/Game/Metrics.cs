// Stand-in for the maker's metrics service (CoreTech Metrics with its Leanplum and GC adapters): nothing is sent;
// each tracked event goes to the log with the global event data.
using System.Collections.Generic;
using UnityEngine;

public class Metrics : Singleton<Metrics>
{
    private Dictionary<string, string> m_global_event_data = new Dictionary<string, string>();

    public MetricsLevel MetricsLevel { get; set; }

    public string GlobalEventDataJsonString { get { return m_global_event_data.Count > 0 ? m_global_event_data.to_json() : string.Empty; } }

    public static void initialize(string user_id, bool is_first_session, bool is_new_game_install)
    {
        Debug.Log("Metrics: initialized for user " + user_id + (is_first_session ? " (first session)" : string.Empty));
    }

    public static void set_random_sampling_threshold(string adapter_name, int threshold)
    {
    }

    public static void add_global_event_data(string key, string value)
    {
        Instance.m_global_event_data[key] = value;
    }

    public static void track_event(MetricEventData data, MetricsLevel level)
    {
        string message = "Metrics: [" + level + "] " + data.PrimaryType + "/" + data.SecondaryType + "/" + data.EventName;
        if (data.HasEventValue)
        {
            message += ": " + data.ValueToString;
        }
        if (data.AdditionalData != null && data.AdditionalData.Count > 0)
        {
            message += " " + data.AdditionalData.to_json();
        }
        if (!string.IsNullOrEmpty(Instance.GlobalEventDataJsonString))
        {
            message += " | GlobalEventData: " + Instance.GlobalEventDataJsonString;
        }
        Debug.Log(message);
    }
}
