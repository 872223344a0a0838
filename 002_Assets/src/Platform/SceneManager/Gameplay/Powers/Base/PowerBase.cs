/*
 * Abstract base for powers: subclasses supply PowerType and may override the setup, load and save
 * hooks, which do nothing here. Base activate raises the static activation event with the type and
 * ignores level.
 */
using System;
using CoreTech.Logging;
using UnityEngine;

public abstract class PowerBase : MonoBehaviour {
    [SerializeField]
    private string m_display_name;

    public static event Action<PowerBase, PowerActivationType> on_power_activated_event;

    public string DisplayName {
        get { return m_display_name; }
    }

    public abstract PowerType PowerType {
        get;
    }

    public virtual void on_setup() {
    }

    public virtual void activate(PowerActivationType type, int level) {
        if (on_power_activated_event != null)
            on_power_activated_event(this, type);
    }

    public virtual void load() {
    }

    public virtual void save() {    
    }
}
