/*
 * Empty subclass that takes all its behaviour from FlyoffBase unchanged.
 */
using UnityEngine;

public class FlyoffBinClaw : FlyoffBase
{
}
