/*
 * Empty FlyoffPlayerResource subclass that declares nothing of its own.
 */
using UnityEngine;

public class FlyoffBinXP : FlyoffPlayerResource
{
}
