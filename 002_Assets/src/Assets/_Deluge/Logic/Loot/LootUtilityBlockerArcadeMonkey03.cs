/// <summary>
/// Active until LinearMissionGeneratorArcadeMonkey03 reports Spawned as true.
/// </summary>
public class LootUtilityBlockerArcadeMonkey03 : LootUtilityBlocker
{
    public override bool IsActive { get { return !LinearMissionGeneratorArcadeMonkey03.Spawned; } }
}
