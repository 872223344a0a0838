/*
 * Extends the base registration so the FlyoffManager maps this flyoff's exact type to its player
 * resource, unless that is Invalid, and records the type as a bonus when m_is_bonus is set.
 */
using UnityEngine;

public class FlyoffPlayerResource : FlyoffBase
{
    #region EditorProperties

    [SerializeField] protected PlayerResourceType m_player_resource_type          = PlayerResourceType.Invalid;
    [SerializeField] protected bool               m_is_bonus                      = false;

    #endregion
    
    protected override void register()
    {
        base.register();

        if (m_player_resource_type != PlayerResourceType.Invalid)
        {
            MonoBehaviourSingleton<FlyoffManager>.Instance.register_resource(this.GetType(), m_player_resource_type);
        }

        if (m_is_bonus)
        {
            FlyoffManager.Instance.register_bonus(this.GetType());
        }
    }
}
