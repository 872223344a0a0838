/// <summary>
/// Sort keys, either by weight or by display name; Weight is 0, which makes it the default.
/// </summary>
public enum SortType
{
    Weight,
    DisplayName,
}
