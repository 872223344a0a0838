/*
 * Unity component that holds a serialized AnyLootFromPrizeLine generator and exposes it as
 * Generator.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyLootFromPrizeLineComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyLootFromPrizeLine m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
