/*
 * Unity component that holds a serialized AnyLootFromPrizeLineScaling generator and exposes it as
 * Generator.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyLootFromPrizeLineScalingComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyLootFromPrizeLineScaling m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
