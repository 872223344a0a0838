using UnityEngine;

/// <summary>
/// The base class for all actions that can be taken at start of an event.
/// </summary>

public abstract class MissionGenerationActionBase : MonoBehaviour
{
	public abstract void activate();
}
