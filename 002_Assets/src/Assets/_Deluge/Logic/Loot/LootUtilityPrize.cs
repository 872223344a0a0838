/*
 * Changes prize utility while PrizelineBonusRareSpawn is active. Rarity One prizes get 0 and the
 * rest raise the base value to UtilityExponent, so base 0.5 with exponent 2 gives 0.25. Before
 * setup binds a prize, the rarity check is skipped.
 */
using UnityEngine;

public class LootUtilityPrize : LootUtility
{
    private LootPrize m_prize;

    public override float Value
    {
        get
        {
            if (PrizelineBonusRareSpawn.IsActive)
            {
                if (m_prize != null && m_prize.Rarity == LootPrizeRarity.One)
                {
                    return 0.0f;
                }

                return Mathf.Pow(base.Value, PrizelineBonusRareSpawn.UtilityExponent);
            }

            return base.Value;
        }
    }

    public override void setup(LootBase loot)
    {
        base.setup(loot);
        m_prize = loot as LootPrize;
    }
}
