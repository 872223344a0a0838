using UnityEngine;
using I2.Loc;

// Represents a sale of premium currency.
[IAPSaleName("SaleCurrencyPremium01")]
public class SaleCurrencyPremium01 : SaleCurrencyPremiumBase
{
}
