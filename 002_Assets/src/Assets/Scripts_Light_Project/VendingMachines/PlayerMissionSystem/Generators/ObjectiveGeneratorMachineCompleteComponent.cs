/*
 * Unity component that exposes a serialized ObjectiveGeneratorMachineComplete through the base
 * Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorMachineCompleteComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorMachineComplete m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
