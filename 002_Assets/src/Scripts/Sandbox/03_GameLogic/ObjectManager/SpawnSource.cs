/// <summary>
/// What caused a spawn: normal play, a claw bonus, a prize line, a mission action or assistance, or
/// the tutorial.
/// </summary>
public enum SpawnSource
{
    Normal,
    ClawBonus,
    PrizeLineProc,
    MissionAction,
    MissionAssistance,
    Tutorial,
}
