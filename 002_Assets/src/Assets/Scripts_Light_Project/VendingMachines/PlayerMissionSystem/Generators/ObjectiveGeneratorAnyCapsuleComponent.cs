/*
 * Unity component that holds a serialized AnyCapsule generator and exposes it as Generator.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyCapsuleComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyCapsule m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
