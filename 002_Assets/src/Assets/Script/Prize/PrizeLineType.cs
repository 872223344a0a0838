/// <summary>
/// The kinds of prize line; Invalid is 0, the default, and means none is set.
/// </summary>
public enum PrizeLineType
{
    Invalid,
    LineA,
}
