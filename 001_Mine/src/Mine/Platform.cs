/// <summary>
/// Names the target platform; Android is its only declared value.
/// </summary>
public enum Platform
{
    Android,
}
