/*
 * Linear resource generator whose rewards are bin rewards.
 */
using UnityEngine;

[System.Serializable]
public class RewardGeneratorResourceCapsule : RewardGeneratorResourceLinear
{
    public override PlayerResourceSource Source
    {
        // Overriding only the getter leaves the inherited setter in place, so Source can still be
        // assigned but always reads back as Bin.
        get { return PlayerResourceSource.Bin; }
    }

    public override RewardBase generate(float difficulty_rating = 1)
    {
        return new RewardResourceBin(m_unique_id, generate_change_data());
    }
}
