/// <summary>
/// Importance of a metrics event, most important first, and the volume setting of the metrics service
/// (ABVariables.MetricsLevel, numbered by tens: the A/B default 30 is Normal).
/// </summary>
public enum MetricsLevel
{
    AllPosted = 0,
    Vital = 10,
    Impact = 20,
    Normal = 30,
    Info1 = 40,
    Info2 = 50,
    Info3 = 60
}
