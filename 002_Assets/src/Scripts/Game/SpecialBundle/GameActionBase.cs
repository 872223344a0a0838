using System;
using UnityEngine;

/// <summary>
/// The base class for all actions run by an event
/// </summary>
[System.Serializable]
public abstract class GameActionBase
{
	public abstract void activate();
}
