/*
 * Unity component that exposes a serialized ObjectiveGeneratorLootTagScaling through the base
 * Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorLootTagScalingComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorLootTagScaling m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
