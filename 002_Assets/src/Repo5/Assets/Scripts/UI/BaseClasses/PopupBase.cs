/*
 * Base for popups that plays its show tweens when showing and stops and clears its particle
 * systems when dismissing. Once a show or dismiss finishes, it raises a static event that any
 * listener can use to follow every popup. A completed timer dismisses the popup.
 */
using UnityEngine;
using System;

public abstract class PopupBase : UIBase
{
    [SerializeField]
    protected UITweener[] m_show_tweens;

    public static event Action<PopupBase> on_popup_show_event;
    public static event Action<PopupBase> on_popup_dismiss_event;

    protected override void on_show_start()
    {
        base.on_show_start();

        UIHelper.play_tweens(m_show_tweens, true, true);
    }
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        UIHelper.stop_particles(m_particle_systems, true);
    }

    protected sealed override void on_show_complete()
    {
        if (on_popup_show_event != null)
            on_popup_show_event(this);
    }

    protected sealed override void on_dismiss_complete()
    {
        base.on_dismiss_complete();

        if (on_popup_dismiss_event != null)
            on_popup_dismiss_event(this);
    }

    protected virtual void purchase() { }
    /// <summary>
    /// Dismisses this popup first, then opens the confirmation popup with a message of the form
    /// "Purchase &lt;product&gt; for &lt;price&gt;?". If the player confirms, the confirmation
    /// calls purchase, which does nothing here unless a subclass overrides it.
    /// </summary>
    protected virtual void confirm_purchase(string product, PlayerResourceChangeData price)
    {
        dismiss();
        string message = String.Format("Purchase {0} for {1}?", product, StringDefinitions.build_string(price));
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupConfirmation>().show("Purchase", message, purchase);
    }

    protected override void on_timer_complete()
    {
        base.on_timer_complete();
        dismiss();
    }
}
