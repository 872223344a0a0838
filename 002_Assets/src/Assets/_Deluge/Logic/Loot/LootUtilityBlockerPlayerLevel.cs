/*
 * Active when GameHelper.compare of the player's current level against the configured level, using
 * the configured comparison, returns true.
 */
using UnityEngine;

public class LootUtilityBlockerPlayerLevel : LootUtilityBlocker
{
    [SerializeField] private int m_player_level;
    [SerializeField] private CompareType m_compare_type;

    public override bool IsActive { get { return GameHelper.compare(MonoBehaviourSingleton<Player>.Instance.Level, m_player_level, m_compare_type); } }
}
