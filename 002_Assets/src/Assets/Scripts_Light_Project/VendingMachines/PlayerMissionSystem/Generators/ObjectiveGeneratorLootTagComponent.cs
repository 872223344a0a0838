/*
 * Unity component that exposes a serialized ObjectiveGeneratorLootTag through its Generator
 * property.
 */
using UnityEngine;

public class ObjectiveGeneratorLootTagComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorLootTag m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
