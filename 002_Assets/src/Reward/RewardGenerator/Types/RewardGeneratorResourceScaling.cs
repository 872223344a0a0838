/*
 * Generates resource rewards whose amount grows with player level and difficulty and has a random
 * spread. generate wraps the result of generate_change_data in a RewardResource.
 * generate_change_data pairs the resource type with an amount from the base class's
 * get_scaled_amount, which is fed from these serialized fields.
 */
using UnityEngine;
using System;

[Serializable]
public class RewardGeneratorResourceScaling : RewardGeneratorBase
{
    [SerializeField] private PlayerResourceType m_type;
    [SerializeField] private float m_base_value;
    [SerializeField] private float m_level_multipilier;
    [SerializeField] private float m_value_range;
    [SerializeField] private float m_value_exponent;
    [SerializeField] private int m_ceiling_multiple;
    /// <summary>
    /// The default of 1 keeps the level term linear in the player level.
    /// </summary>
    [SerializeField] private float m_level_exponent = 1f;

    /// <summary>
    /// Stamped onto every reward this generator produces, so it must be set before generate is
    /// called.
    /// </summary>
    public virtual PlayerResourceSource Source { get; set; } // assigned by Reference Manager

    public PlayerResourceType Type
    {
        get { return m_type; }
    }

    public override RewardBase generate(float difficulty_rating = 1)
    {
        return new RewardResource(m_unique_id, Source, generate_change_data(difficulty_rating));
    }

    /// <summary>
    /// Virtual so subclasses can change the change data; the default pairs m_type with the scaled
    /// amount.
    /// </summary>
    protected virtual PlayerResourceChangeData generate_change_data(float difficulty_rating)
    {
        return new PlayerResourceChangeData(m_type, generate_amount(difficulty_rating));
    }

    int generate_amount(float difficulty_rating)
    {
        return get_scaled_amount(new ScalingRewardData()
        {
            difficulty_rating = difficulty_rating,
            base_value = m_base_value,
            level_multipilier = m_level_multipilier,
            level_exponent = m_level_exponent,
            value_range = m_value_range,
            value_exponent = m_value_exponent,
            ceiling_multiple = m_ceiling_multiple
        });
    }
}
