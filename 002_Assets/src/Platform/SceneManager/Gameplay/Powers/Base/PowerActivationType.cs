/// <summary>
/// How a power was activated, either from the shop or as a claw bonus; Shop is the default 0.
/// </summary>
public enum PowerActivationType
{
    Shop,
    ClawBonus,
}
