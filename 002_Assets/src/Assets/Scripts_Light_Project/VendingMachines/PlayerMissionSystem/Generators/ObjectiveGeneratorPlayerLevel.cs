/*
 * Generates a player-level objective whose target is one above the player's level when it is
 * generated, so level 7 yields 8. The difficulty rating is set in the inspector and defaults to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveGeneratorPlayerLevel : ObjectiveGeneratorBase, IDifficultyRating
{
	[UnityEngine.SerializeField] private float m_difficulty_rating = 1.0f;

	float IDifficultyRating.DifficultyRating { get { return m_difficulty_rating; } }

	public override Type ObjectiveType { get { return typeof(ObjectivePlayerLevel); } }

	public override ObjectiveBase generate()
	{ return new ObjectivePlayerLevel(m_unique_id, m_base_skip_cost, MonoBehaviourSingleton<Player>.Instance.Level + 1); }
}
