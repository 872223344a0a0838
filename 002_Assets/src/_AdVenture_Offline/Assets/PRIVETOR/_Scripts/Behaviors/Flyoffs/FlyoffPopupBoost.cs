/*
 * Empty FlyoffBase subclass; FlyoffManager pools and tracks flyoffs by exact type.
 */
using UnityEngine;

public class FlyoffPopupBoost : FlyoffBase { }
