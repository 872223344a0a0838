/*
 * Each activation instantiates a separate tornado effect that follows the serialized waypoints for
 * a level-scaled duration, and the power tracks the active ones in m_tornados. The looping tornado
 * sound starts on activation and stops once the stopped-effect listener removes the last tornado.
 * A machine-setup listener stops every tornado, and activate raises an event carrying the number
 * of active tornados.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerTornado : PowerBase
{
    [SerializeField] private List<Transform> m_waypoints;
    [SerializeField] private GameObject m_tornado_prefab;
    [SerializeField] private GameObject m_tornado_fx_prefab;

    [SerializeField] private float m_duration_base;
    [SerializeField] private float m_duration_level_multiplier;
    [SerializeField] private float m_duration_level_exponent;

    private List<EffectTornado> m_tornados = new List<EffectTornado>();

    /////

    public static event System.Action<int> on_power_tornado_activate_event;

    /////

    public List<WorldObject> PulledObjects
    {
        // Merges the pulled objects of every active tornado into a new list; an object listed by
        // two tornados appears twice.
        get 
        {
            List<WorldObject> pulled_objects = new List<WorldObject>(); 
            m_tornados.ForEach(x => pulled_objects.AddRange(x.PulledObjects));
            return pulled_objects;
        }
    }

    public override PowerType PowerType
    {
        get { return PowerType.Tornado; }
    }


    ///// PowerBase

    public override void on_setup()
    {
        base.on_setup();

        // EVENTS
        EffectTornado.on_tornado_effect_stopped_event += on_tornado_effect_stopped_listener;
        Main.on_machine_setup_start_event += on_machine_setup_start_listener;
    }


    //// PowerBase

    public override void activate(PowerActivationType type, int level)
    {
        base.activate(type, level);

        // Create effect
        EffectTornado tornado_effect = (Object.Instantiate(m_tornado_prefab) as GameObject).GetComponent<EffectTornado>();
        
        // Get duration
        float duration = get_duration(level);

        // Activate effect
        tornado_effect.start_tornado_effect(m_tornado_fx_prefab, m_waypoints, duration);
        m_tornados.Add(tornado_effect);

        // Play looping sound
        if (m_tornados.Count != 0)
        {
            SoundManager.Instance.play_looping_sound(SoundType.Tornado, true, 0);
        }

        // Event - Power Tornado
        if (on_power_tornado_activate_event != null)
        {
            on_power_tornado_activate_event(m_tornados.Count);
        }
    }


    //// PowerTornado

    private float get_duration(int level)
    {
        // Duration = base + the sum over k = 1..level of multiplier × k^exponent.
        return m_duration_base + get_duration_scaling_value(level);
    }

    private float get_duration_scaling_value(int level)
    {
        float scaling_duration = m_duration_level_multiplier * Mathf.Pow(level, m_duration_level_exponent);
        // The recursion adds one term per level. Example: multiplier 2, exponent 1, level 3 gives
        // 6 + 4 + 2 = 12. A level of 1 or below returns only its own term.
        return ((level > 1) ? scaling_duration + get_duration_scaling_value(level - 1) : scaling_duration);
    }

    /////

    private void on_tornado_effect_stopped_listener(EffectTornado effect_tornado)
    {
        // Dropping the stopped effect keeps the count used for the sound and the activation event
        // accurate.
        m_tornados.Remove(effect_tornado);
        if (m_tornados.Count == 0)
        {
            SoundManager.Instance.stop_sound(SoundType.Tornado);
        }
    }

    private void on_machine_setup_start_listener(Machine machine)
    {
        m_tornados.ForEach(x => x.stop_tornado_effect());
    }
}
