/*
 * Unity component that holds a serialized AnyClaw generator and exposes it.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyClawComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyClaw m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
