/*
 * Empty subclass that inherits all the particle handling of FlyoffBinPrize.
 */
using UnityEngine;

public class FlyoffBinPrizeComplete : FlyoffBinPrize
{
}
