/// <summary>
/// Gives what a list sorts or shows by: an integer weight, a display name and an object name.
/// </summary>
public interface ISortable
{
    int SortWeight { get; }
    string DisplayName { get; }
    string ObjectName { get; }
}
