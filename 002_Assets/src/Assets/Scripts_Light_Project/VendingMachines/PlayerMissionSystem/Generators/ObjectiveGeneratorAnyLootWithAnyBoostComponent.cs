/*
 * Unity component that exposes a serialized ObjectiveGeneratorAnyLootWithAnyBoost through the base
 * Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyLootWithAnyBoostComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyLootWithAnyBoost m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
