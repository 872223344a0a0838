/// <summary>
/// The bonuses a prize line can give: regeneration, acquisition yields, a better claw find, a rare
/// prize spawn, and longer boost durations.
/// </summary>
public enum PrizeLineBonusType
{
    Invalid,
    RegenAmount,
    RegenTotalTime,
    AcquisitionResourceLimited,
    AcquisitionResourcePrimary,
    AcquisitionRewardXp,
    ImprovedClawFind,
    SpawnRandomRarePrize,
    BoostDurationResourceMultiplier,
    BoostDurationMagnetClaw,
    BoostDurationFastRope,
}
