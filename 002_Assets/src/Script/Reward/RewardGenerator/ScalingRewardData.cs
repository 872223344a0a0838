/// <summary>
/// Inputs of a level-scaled reward: base value, level multiplier and exponent, range and ceiling
/// multiple.
/// </summary>
public struct ScalingRewardData
{
    public float difficulty_rating;
    public float base_value;
    public float level_multipilier;
    public float level_exponent;
    public float value_range;
    public float value_exponent;
    public int ceiling_multiple;
}
