/*
 * Unity component that exposes a serialized ObjectiveGeneratorAnyPrizeLineBonusLevel through the
 * base Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorAnyPrizeLineBonusLevelComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorAnyPrizeLineBonusLevel m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
