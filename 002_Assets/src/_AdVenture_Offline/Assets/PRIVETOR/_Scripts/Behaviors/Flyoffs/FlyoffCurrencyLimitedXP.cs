/*
 * Empty subclass of FlyoffPlayerResource that keeps its base behavior as is.
 */
using UnityEngine;

public class FlyoffCurrencyLimitedXP : FlyoffPlayerResource { }
