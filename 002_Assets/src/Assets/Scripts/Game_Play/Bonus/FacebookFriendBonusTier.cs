/// <summary>
/// Friend bonus tiers are numbered 0 to 3 and None is -1, so the default value is Zero, not None.
/// </summary>
public enum FacebookFriendBonusTier
{
    None = -1,
    Zero,
    One,
    Two,
    Three,
}
