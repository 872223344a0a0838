/// <summary>
/// Defines one level, AllMessages, as its only value.
/// </summary>
public enum LogLevel
{
    AllMessages,
}
