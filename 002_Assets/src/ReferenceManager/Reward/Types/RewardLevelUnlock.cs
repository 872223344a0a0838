/*
 * Level reward tied to an unlock; subclasses report its level.
 */
using UnityEngine;

[System.Serializable]
public abstract class RewardLevelUnlock : RewardBase
{
	public abstract int UnlockLevel{ get; }
}
