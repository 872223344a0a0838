/*
 * Empty FlyoffPlayerResource subclass; FlyoffManager keys pools and resource mappings by its type.
 */
using UnityEngine;

public class FlyoffPopupCurrencyPremium00 : FlyoffPlayerResource { }
