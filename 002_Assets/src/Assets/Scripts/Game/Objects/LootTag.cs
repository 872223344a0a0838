/// <summary>
/// Loot kinds as bit flags, one bit each, so one value can combine several kinds; None has no bit
/// set.
/// </summary>
[System.Flags]
public enum LootTag
{
    None = 0,
    Bear = 1 << 0,
    Dog = 1 << 1,
    Cat = 1 << 2,
    Bird = 1 << 3,
    Pony = 1 << 4,
    Monkey = 1 << 5,
    Food = 1 << 6,
    Fish = 1 << 7,
    Mouse = 1 << 8,
    Bunny = 1 << 9,
    Reptile = 1 << 10,
}
