/*
 * Empty FlyoffBinPrize subclass that adds no members, only a distinct type.
 */
using UnityEngine;

public class FlyoffPopupPrizeWheelPrize : FlyoffBinPrize { }
