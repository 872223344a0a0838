// The star rarity of a prize under its short name (ClawAutomation): the values are LootPrizeRarity's.
public static class Rarity
{
    public const LootPrizeRarity Uncommon = LootPrizeRarity.Two;
    public const LootPrizeRarity Rare = LootPrizeRarity.Three;
}
