/*
 * Empty FlyoffPopupPoints subclass that inherits the particle cleanup under a distinct type.
 */
using UnityEngine;

public class FlyoffPopupPointsBonus : FlyoffPopupPoints { }
