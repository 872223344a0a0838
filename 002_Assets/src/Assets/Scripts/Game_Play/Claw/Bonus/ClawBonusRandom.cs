/// <summary>
/// Random-type claw bonus that hands activation to BonusManager, using the given level or else its
/// own Level.
/// </summary>
public class ClawBonusRandom : ClawBonusBase
{
	public override ClawBonusType ClawBonusType { get { return ClawBonusType.Random; } }

	public override void activate_bonus_effect(int? level = null)
	{
		MonoBehaviourSingleton<BonusManager>.Instance.activate_random_claw_bonus(level ?? Level);
	}
}
