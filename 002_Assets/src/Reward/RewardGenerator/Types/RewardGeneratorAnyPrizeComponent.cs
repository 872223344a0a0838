/*
 * Produces an any-prize reward carrying the configured minimum rarity and the last assigned
 * acquisition type; the difficulty rating is unused.
 */
using UnityEngine;
using System;

[Serializable]
public class RewardGeneratorAnyPrize : RewardGeneratorBase
{
	[SerializeField] private LootPrizeRarity m_min_rarity;

    public AcquisitionType AcquisitionType { get; set; } // assigned by Reference Manager

    public override RewardBase generate(float difficulty_rating = 1)
    {
        return new RewardAnyPrize(m_unique_id, m_min_rarity, AcquisitionType);
    }
}
