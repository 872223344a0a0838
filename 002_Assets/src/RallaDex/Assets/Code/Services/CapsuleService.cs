/// <summary>
/// Enumerates capsule kinds, with Invalid as the zero default value.
/// </summary>
public enum CapsuleType
{
    Invalid,
    Claw,
    Boost,
    Resource,
    MysteryReward,
}
