/// <summary>
/// The shop tabs; All is an alias of Main and Currency of CurrencyLimited, so each compares equal
/// to its pair.
/// </summary>
public enum ShopDisplay
{
    Main,
    Boosts,
    CurrencyLimited,
    CurrencyPremium,

    All = Main,
    Currency = CurrencyLimited,
}
