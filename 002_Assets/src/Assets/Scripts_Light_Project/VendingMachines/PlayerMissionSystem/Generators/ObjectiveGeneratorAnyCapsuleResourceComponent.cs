/*
 * Unity component that holds a serialized AnyCapsuleResource generator and exposes it as
 * Generator.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyCapsuleResourceComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyCapsuleResource m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
