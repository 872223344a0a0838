/*
 * Empty subclass of FlyoffPlayerResource that adds no members of its own.
 */
using UnityEngine;

public class FlyoffClawCurrencyLimited : FlyoffPlayerResource { }
