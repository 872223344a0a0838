/// <summary>
/// Declares three enumerations: kinds of acquisition, the ways a boost can be activated, and boost
/// kinds, with Invalid as BoostType's zero default.
/// </summary>
public enum AcquisitionType
{
    ClawGrab,
    PrizeWheel,
    MissionReward,
    PowerRandomAcquisition,
    PowerTornado,
    PowerExplosion,
    PowerLightning,
    BoostMagnetClaw,
    MysteryReward,
    ClawGrabInstant,
}

public enum BoostActivationType
{
    Capsule,
    Shop,
    ClawBonus,
}

public enum BoostType
{
    Invalid,

    ResourceMultiplier,
    MagnetClaw,
    FastRope,
}
