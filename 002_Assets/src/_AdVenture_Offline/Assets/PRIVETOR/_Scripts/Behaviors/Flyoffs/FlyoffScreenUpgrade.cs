/*
 * Flyoff that tints a sprite and two particle systems from a visual theme and manages the lifetime
 * of its child particle systems. On show, it collects the child particle systems once and switches
 * them on through a deferred call. On finish, or whenever any screen shows, it switches them off.
 * Register reports the duration to FlyoffManager under the concrete type.
 */
using UnityEngine;

public class FlyoffScreenUpgrade : FlyoffBase
{
    #region EditorProperties

    [SerializeField] private UISprite         m_flyoff_00 = null;
    [SerializeField] private ParticleSystem   m_flyoff_01 = null;
    [SerializeField] private ParticleSystem   m_flyoff_02 = null;

    #endregion
    
    #region Initialization properties
    /// <summary>
    /// Filled on first show and reused after that; the true argument also collects inactive
    /// children.
    /// </summary>
    private ParticleSystem[] m_particle_systems;
    #endregion

    /// <summary>
    /// The two particle colors are set through startColor, so they apply only to particles emitted
    /// afterwards.
    /// </summary>
    public void apply_theme(WidgetClawAttribute.VisualTheme theme)
    {
        m_flyoff_00.color       = theme.ColorFlyoff00;
        m_flyoff_01.startColor  = theme.ColorFlyoff01;
        m_flyoff_02.startColor  = theme.ColorFlyoff02;
    }

    #region OverrideMethods

    protected override void on_show()
    {
        base.on_show();

        if (m_particle_systems == null)
        {
            m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
        }

        // Activation is deferred through GameHelper.wait_to_call instead of happening immediately.
        GameHelper.wait_to_call(this, () =>
        {
            NGUITools.SetActive(m_particle_systems, true);
        });
    }

    protected override bool on_finished()
    {
        // Stop followed by Clear removes particles that are still alive, so the next activation
        // starts with no leftovers.
        foreach (ParticleSystem particle_system in m_particle_systems) 
        {
            particle_system.Stop();
            particle_system.Clear();
        }

        NGUITools.SetActive(m_particle_systems, false);

        return base.on_finished();
    }

    protected override void set_listeners()
    {
        base.set_listeners();

        // Subscribes to a static event. remove_listeners detaches the same handler so the event
        // stops calling this instance.
        ScreenBase.on_screen_show_event += on_screen_show_listener;
    }

    protected override void remove_listeners()
    {
        base.remove_listeners();

        ScreenBase.on_screen_show_event -= on_screen_show_listener;
    }

    #endregion
    
    /// <summary>
    /// Hides the particles whenever any screen shows, whichever screen it is.
    /// </summary>
    private void on_screen_show_listener(ScreenBase screen)
    {
        NGUITools.SetActive(m_particle_systems,     false);
    }

    protected override void register()
    {
        Choreography.Options options;
        options = new Choreography.Options();

        // The landing tween is excluded from the duration. For example, a choreography of 2.0 and
        // a landing tween of 0.5 give 1.5.
        float duration = calculate_duration(options) - UIHelper.get_tween_duration(m_tweens_land);

        MonoBehaviourSingleton<FlyoffManager>.Instance.register_duration(this.GetType(), duration);
    }
}
