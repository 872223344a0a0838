/*
 * Holds one metrics event: every property is set only by a constructor. The optional integer value
 * is kept private and read through HasEventValue and ValueToString.
 */
using System.Collections.Generic;

/// <summary>
/// One metrics event: its name, up to three type names that group it, optional key/value data and an optional value.
/// </summary>
public class MetricEventData
{
    /// <summary>
    /// Null means no value was given; zero is a real value.
    /// </summary>
    private int? m_value;

    public string EventName { get; private set; }
    public string PrimaryType { get; private set; }
    public string SecondaryType { get; private set; }
    public string TertiaryType { get; private set; }
    public Dictionary<string, string> AdditionalData { get; private set; }

    public bool HasEventValue { get { return m_value.HasValue; } }
    /// <summary>
    /// Yields an empty string instead of null when there is no value, and "5" for a value of 5.
    /// </summary>
    public string ValueToString { get { return m_value.HasValue ? m_value.Value.ToString() : string.Empty; } }

    public MetricEventData(string event_name, string primary_type, string secondary_type = null, Dictionary<string, string> additional_data = null, int? value = null)
    {
        EventName = event_name;
        PrimaryType = primary_type;
        SecondaryType = secondary_type;
        AdditionalData = additional_data;
        m_value = value;
    }

    /// <summary>
    /// Lets callers pass additional data without a secondary type; it forwards null as the
    /// secondary type.
    /// </summary>
    public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data, int? value = null)
        : this(event_name, primary_type, null, additional_data, value)
    {
    }
}
