/*
 * Unity component that holds a serialized AnyCapsuleBoost generator and exposes it as Generator.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyCapsuleBoostComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyCapsuleBoost m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
