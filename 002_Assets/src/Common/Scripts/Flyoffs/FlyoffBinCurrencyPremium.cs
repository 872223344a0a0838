/*
 * Adds nothing to FlyoffPlayerResource; every behaviour comes from the base class.
 */
using UnityEngine;

public class FlyoffBinCurrencyPremium : FlyoffPlayerResource
{
}
