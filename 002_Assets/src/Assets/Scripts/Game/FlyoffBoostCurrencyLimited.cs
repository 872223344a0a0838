/*
 * Empty subclass that inherits all its behaviour from FlyoffPlayerResource unchanged.
 */
using UnityEngine;

public class FlyoffBoostCurrencyLimited : FlyoffPlayerResource
{
}
