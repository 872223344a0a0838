/*
 * Unity component that exposes a serialized ObjectiveGeneratorPrizeLineBonusLevel through the base
 * Generator property.
 */
using UnityEngine;

public class ObjectiveGeneratorPrizeLineBonusLevelComponent : ObjectiveGeneratorBaseComponent
{
	[SerializeField] private ObjectiveGeneratorPrizeLineBonusLevel m_generator;

	public override ObjectiveGeneratorBase Generator { get { return m_generator; } }
}
