/// <summary>
/// Plain parameters for an objective value that scales with level; nothing here checks their
/// ranges.
/// </summary>
public struct ScalingObjectiveData
{
    public float base_value;
    public float level_multipilier;
    public float level_exponent;
    public float value_range;
    public int ceiling_multiple;
}
