/*
 * Empty FlyoffPlayerResource subclass; FlyoffManager keys pools and resource mappings by its type.
 */
using UnityEngine;

public class FlyoffScreenCurrencyLimited : FlyoffPlayerResource { }
