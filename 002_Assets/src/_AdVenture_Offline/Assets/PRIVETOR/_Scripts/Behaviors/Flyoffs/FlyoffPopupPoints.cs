/*
 * Flyoff that, on its first show, caches every particle system among its children, inactive ones
 * included, and on finishing stops and clears each of them before returning the base result.
 */
using UnityEngine;

public class FlyoffPopupPoints : FlyoffBase
{
    #region EditorProperties
    #endregion
    
    #region Initialization properties
    private ParticleSystem[] m_particle_systems;
    #endregion

    #region OverrideMethods

    protected override void on_show()
    {
        base.on_show();

        if (m_particle_systems == null)
        {
            m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
        }
    }

    protected override bool on_finished()
    {
        foreach (ParticleSystem particle_system in m_particle_systems) 
        {
            particle_system.Stop();
            particle_system.Clear();
        }

        return base.on_finished();
    }

    #endregion
}
