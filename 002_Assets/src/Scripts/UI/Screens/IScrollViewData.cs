/// <summary>
/// Adds nothing to ISortable, so scroll view data sorts by the same weight and names.
/// </summary>
public interface IScrollViewData : ISortable
{
}
