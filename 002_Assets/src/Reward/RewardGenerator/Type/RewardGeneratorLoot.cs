/*
 * Generates a loot reward from the serialized loot id, tagged with the last assigned acquisition
 * type; difficulty_rating is unused.
 */
using UnityEngine;
using System;

[Serializable]
public class RewardGeneratorLoot : RewardGeneratorBase
{
    [SerializeField] private string m_loot_id = null;

    public AcquisitionType AcquisitionType { get; set; } // assigned by Reference Manager

    public override RewardBase generate(float difficulty_rating = 1)
    {
        return new RewardLoot(m_unique_id, m_loot_id, AcquisitionType);
    }
}
