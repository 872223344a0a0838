/*
 * Unity component that exposes a serialized ObjectiveGeneratorLoot through its Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorLootComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorLoot m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
