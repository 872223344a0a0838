public interface IUtilityObject
{
    /// <summary>
    /// Exposes a read-only float utility value; the interface sets no range for it.
    /// </summary>
    float Utility { get; }
}
