/*
 * Unity component whose Awake initializes its Generator with every GameConditionBase on the same
 * GameObject.
 */
using UnityEngine;

public abstract class ObjectiveGeneratorBaseComponent : MonoBehaviour
{
	public abstract ObjectiveGeneratorBase Generator { get; }

	private void Awake()
	{ Generator.init(GetComponents<GameConditionBase>()); }
}
