/// <summary>
/// What started a web redirect; GameHelperPC2 keeps the last one, and Invalid, the default 0, means
/// none.
/// </summary>
public enum WebRedirectSource
{
    Invalid,
    FreeCurrencyLimited,
    FreeCurrencyPremium,
    CapsuleMysteryReward,
}
