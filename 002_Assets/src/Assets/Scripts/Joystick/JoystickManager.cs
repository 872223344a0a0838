/*
 * Keeps the scene's one active joystick. World setup spawns the first prefab when none is active
 * and then recenters it, and swapping the joystick announces the new one through a static event.
 */
using System;
using UnityEngine;

/// <summary> Manages all joystick input. </summary>
public class JoystickManager : MonoBehaviourSingleton<JoystickManager>
{
    [SerializeField]
    private Joystick[] m_joystick_prefabs = null;
    
    private Joystick m_active_joystick;
    /// <summary> Called when joystick has changed </summary>
    public static event Action<Joystick> on_joystick_changed_event;

    /// <summary>
    /// Reads and writes go through the singleton instance, so Awake must have run before Current is
    /// used.
    /// </summary>
    public static Joystick Current { get { return MonoBehaviourSingleton<JoystickManager>.Instance.m_active_joystick; } private set { MonoBehaviourSingleton<JoystickManager>.Instance.m_active_joystick = value; } }

    #region Setup
    public void on_world_setup()
    {
        // Use base joystick if nothing then attempt to spawn
        if (Current == null && m_joystick_prefabs != null && m_joystick_prefabs.Length > 0)
        {
            // Only the first prefab is ever spawned; with a null or empty prefab array, Current
            // keeps its previous value.
            GameObject joystick = Instantiate(m_joystick_prefabs[0].gameObject) as GameObject;
            
            if (joystick != null)
            {
                Current = joystick.GetComponent<Joystick>();
            }
        }
        
        // This runs even when nothing was spawned, so it needs Current to already exist.
        Current.center_joystick();
    }
    #endregion

    #region Joystick
    /// <summary>
    /// Changes the joystick.
    /// </summary>
    private void set_active_joystick(Joystick joystick)
    {
        // The old joystick is destroyed before the new one is stored and sent to listeners.
        Destroy(Current);
        Current = joystick;

        if (on_joystick_changed_event != null)
        {
            on_joystick_changed_event(Current);
        }
    }
    #endregion

    private void Awake()
    {
        MonoBehaviourSingleton<JoystickManager>.Instance = this;
    }
}
