/*
 * Unity component that exposes a serialized ObjectiveGeneratorPlayerLevel through the base
 * Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorPlayerLevelComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorPlayerLevel m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
