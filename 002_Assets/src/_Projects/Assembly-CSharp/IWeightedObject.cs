public interface IWeightedObject
{
    /// <summary>
    /// Exposes a read-only integer weight; the interface sets no range, so zero or negative values
    /// are not ruled out.
    /// </summary>
    int Weight { get; }
}
