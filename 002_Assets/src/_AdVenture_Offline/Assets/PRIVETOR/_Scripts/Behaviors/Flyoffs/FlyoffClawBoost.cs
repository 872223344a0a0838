/*
 * Empty subclass of FlyoffBinBoost that inherits all of its behavior unchanged.
 */
using UnityEngine;

public class FlyoffClawBoost : FlyoffBinBoost { }
