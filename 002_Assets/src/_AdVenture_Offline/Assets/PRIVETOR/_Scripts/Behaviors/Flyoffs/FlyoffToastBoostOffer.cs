using UnityEngine;

/// <summary>
/// Empty subclass of FlyoffBinBoost that keeps its base behavior as is.
/// </summary>
public class FlyoffToastBoostOffer : FlyoffBinBoost { }
