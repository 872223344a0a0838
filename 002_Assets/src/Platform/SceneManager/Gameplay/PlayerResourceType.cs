/// <summary>
/// The player resources: three currencies, XP and prize wheel spins; Invalid is 0 and means none.
/// </summary>
public enum PlayerResourceType
{
    Invalid,
    CurrencyLimited,
    CurrencyPrimary,
    CurrencyPremium,
    XP,
    PrizeWheelSpin,
}
