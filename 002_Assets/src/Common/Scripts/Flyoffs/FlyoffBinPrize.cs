/*
 * Flyoff that shows its child particle effects only while no screen is active, hides them whenever
 * a screen is shown, and stops and clears them when the flyoff finishes.
 */
using UnityEngine;

public class FlyoffBinPrize : FlyoffBase
{
    private ParticleSystem[] m_particle_systems;
    
    protected override void on_show()
    {
        base.on_show();
		
		// Particle systems, including inactive ones, are gathered on the first show and reused on
		// later shows.
		if (m_particle_systems == null)
		{
			m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
		}

		NGUITools.SetActive(m_particle_systems, !MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active());
    }
    
    protected override bool on_finished()
    {
		foreach (var particle_system in m_particle_systems)
		{
			particle_system.Stop();
			particle_system.Clear();
		}

        return base.on_finished();
    }

    protected override void set_listeners()
    {
        base.set_listeners();

        ScreenBase.on_screen_show_event += on_screen_show_listener; 
    }

    protected override void remove_listeners()
    {
        base.remove_listeners();

        ScreenBase.on_screen_show_event -= on_screen_show_listener;
    }
    
    void on_screen_show_listener(ScreenBase screen)
    {
        NGUITools.SetActive(m_particle_systems, false);
    }
}
