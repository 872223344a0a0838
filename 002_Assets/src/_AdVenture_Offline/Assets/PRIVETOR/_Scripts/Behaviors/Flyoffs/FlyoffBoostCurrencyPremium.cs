/*
 * Empty subclass of FlyoffPlayerResource that inherits all of its behavior unchanged.
 */
using UnityEngine;

public class FlyoffBoostCurrencyPremium : FlyoffPlayerResource { }
