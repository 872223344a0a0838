/// <summary>
/// Comparison operators: equal, less, less or equal, greater, greater or equal; Equal is the
/// default.
/// </summary>
public enum CompareType
{
    Equal,
    LessThan,
    LessThanEqual,
    GreaterThan,
    GreaterThanEqual,
}
