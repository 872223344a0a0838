using UnityEngine;
using System;

public abstract class ScreenBase : UIBase
{
    /// <summary>
    /// Raised when this screen finished showing.
    /// </summary>
    public static event Action<ScreenBase> on_screen_show_event;

    /// <summary>
    /// Raised when this screen finished dismissing.
    /// </summary>
    public static event Action<ScreenBase> on_screen_dismiss_event;

    #region BASE METHODS

    /// <summary>
    /// Refresh this instance.
    /// </summary>
    public virtual void refresh()
    {}

    /// <summary>
    /// Raises the show event.
    /// </summary>
    protected sealed override void on_show_complete()
    {
        if (on_screen_show_event != null)
        {
            on_screen_show_event(this);
        }
    }

    /// <summary>
    /// Raises the dismiss event.
    /// </summary>
    protected sealed override void on_dismiss_complete()
    {
        base.on_dismiss_complete();

        if (on_screen_dismiss_event != null)
        {
            on_screen_dismiss_event(this);
        }
    }

    #endregion

    #region VIRTUAL METHODS

    /// <summary>
    /// Setup listeners.
    /// </summary>
    protected override void setup_listeners()
    {
        base.setup_listeners();
        PopupBase.on_popup_show_event += new Action<PopupBase>(on_popup_show_listener);
        PopupBase.on_popup_dismiss_event += new Action<PopupBase>(on_popup_dismiss_listener);
    }

    /// <summary>
    /// On popup dismiss callback.
    /// </summary>
    /// <param name="popup">Popup.</param>
    protected virtual void on_popup_dismiss_listener(PopupBase popup)
    {
        if (IsShowing)
        {
            UIHelper.play_particles(m_particle_systems);
        }
    }

    /// <summary>
    /// On popup show callback.
    /// </summary>
    /// <param name="popup">Popup.</param>
    protected virtual void on_popup_show_listener(PopupBase popup)
    {
        if (IsShowing)
        {
            UIHelper.stop_particles(m_particle_systems);
        }
    }

    protected override void on_load_game_state_finished_listener(bool success)
    {
        base.on_load_game_state_finished_listener(success);
        refresh();
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
    }

    #endregion
}
