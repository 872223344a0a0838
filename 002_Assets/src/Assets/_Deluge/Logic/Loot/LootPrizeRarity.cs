/// <summary>
/// Star rarities are numbered 1 to 5, and no member is 0, so the default value matches none of
/// them.
/// </summary>
public enum LootPrizeRarity
{
    One = 1,
    Two,
    Three,
    Four,
    Five,
}
