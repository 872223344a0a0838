/*
 * Empty FlyoffPlayerResource subclass with no members of its own.
 */
using UnityEngine;

public class FlyoffBinCurrencyPrimary : FlyoffPlayerResource
{
}
