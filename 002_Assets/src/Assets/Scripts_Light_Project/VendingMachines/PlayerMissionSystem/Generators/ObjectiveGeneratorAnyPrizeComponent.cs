/*
 * Unity component that exposes a serialized ObjectiveGeneratorAnyPrize through the base Generator
 * property.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyPrizeComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyPrize m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
