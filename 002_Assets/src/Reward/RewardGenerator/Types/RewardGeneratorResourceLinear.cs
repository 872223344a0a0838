/*
 * Generates a resource reward of one configured type, with an amount picked uniformly between the
 * min and max.
 */
using UnityEngine;
using System;

[Serializable]
public class RewardGeneratorResourceLinear : RewardGeneratorBase
{
    [SerializeField] private PlayerResourceType m_type;
    [SerializeField] private int m_min_amount;
    [SerializeField] private int m_max_amount;

    public virtual PlayerResourceSource Source { get; set; } // assigned by Reference Manager

    public PlayerResourceType Type
    {
        get { return m_type; }
    }

    public virtual int MinAmount
    {
        get { return m_min_amount; }
    }

    public virtual int MaxAmount
    {
        get { return m_max_amount; }
    }

    public override RewardBase generate(float difficulty_rating = 1)
    {
        return new RewardResource(m_unique_id, Source, generate_change_data());
    }

    protected virtual PlayerResourceChangeData generate_change_data()
    {
        // Unity's integer Random.Range excludes its upper bound, hence the + 1; min 5 and max 10
        // yield any value from 5 to 10.
        return new PlayerResourceChangeData(m_type, UnityEngine.Random.Range(MinAmount, MaxAmount + 1));
    }
}
