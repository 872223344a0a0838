/*
 * Unity component that exposes a serialized ObjectiveGeneratorBoostLimit through the base
 * Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorBoostLimitComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorBoostLimit m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
