using UnityEngine;

/// <summary>
/// The base class for all checks.
/// </summary>
public abstract class GameConditionBase : MonoBehaviour
{
	public abstract bool evaluate();
}
