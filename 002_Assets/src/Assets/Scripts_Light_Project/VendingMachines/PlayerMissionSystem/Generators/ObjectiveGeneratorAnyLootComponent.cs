/*
 * Unity component that holds a serialized AnyLoot generator and exposes it.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyLootComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyLoot m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
