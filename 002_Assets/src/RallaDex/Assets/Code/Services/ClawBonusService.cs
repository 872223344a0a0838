/// <summary>
/// Enumerates claw bonus kinds in grouped blocks, with Invalid as the zero default.
/// </summary>
public enum ClawBonusType
{
    Invalid,

    PlayerResourceRandom,
    BoostResourceMultiplier,
    BoostMagnetClaw,
    BoostFastRope,
    Random,

    PowerTornado,
    PowerSpawnUncommonLoot,
    PowerExplosion,
    PowerAcquisitionRandom,
    PowerLightning,
}
