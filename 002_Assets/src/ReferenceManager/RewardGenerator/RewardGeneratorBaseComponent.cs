/*
 * Lets a GameObject expose a reward generator configured in the inspector.
 */
using UnityEngine;

public abstract class RewardGeneratorBaseComponent : MonoBehaviour
{
	public abstract RewardGeneratorBase Generator{ get; }
}
