/*
 * Unity component that exposes a serialized ObjectiveGeneratorMachineUnlock through the base
 * Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorMachineUnlockComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorMachineUnlock m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
