/*
 * Unity component that exposes a serialized ObjectiveGeneratorClawProc through the base Generator
 * property.
 */
using UnityEngine;

public class ObjectiveGeneratorClawProcComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorClawProc m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
