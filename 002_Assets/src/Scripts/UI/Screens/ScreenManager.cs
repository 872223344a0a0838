using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Screen manager.
/// </summary>
public class ScreenManager : MonoBehaviourSingleton<ScreenManager>
{
    /// <summary>
    /// The root NGUI transform for all screens.
    /// </summary>
    [SerializeField]
    private Transform m_screens_root;

    /// <summary>
    /// Dictionary of screens.
    /// </summary>
    private Dictionary<System.Type, ScreenBase> m_screens = new Dictionary<System.Type, ScreenBase>();

    /// <summary>
    /// List of screens in the stack.
    /// </summary>
    private List<ScreenBase> m_screen_stack = new List<ScreenBase>();

    #region PUBLIC METHODS

    /// <summary>
    /// Get an instance of the specified screen.
    /// Instantiates the screen if it is not instantiated yet.
    /// </summary>
    /// <typeparam name="T">The screen type.</typeparam>
    /// <returns>The screen.</returns>
    public T get<T>() where T : ScreenBase
    {
        ScreenBase screen = null;

        if (!m_screens.TryGetValue(typeof(T), out screen))
        {
            screen = instantiate_screen<T>();
        }

        return screen as T;
    }

    /// <summary>
    /// Checks if a certain gui element is active.
    /// </summary>
    /// <returns><c>true</c>, if the gui is active, <c>false</c> otherwise.</returns>
    /// <typeparam name="T">GUI type.</typeparam>
    public bool is_active<T>() where T : ScreenBase
    {
        if (MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_screens_root))
        {
            if (typeof(T).IsSubclassOf(typeof(ScreenBase)))
            {
                return get<T>().gameObject.activeSelf;
            }

            return true;
        }

        return false;
    }

    public ScreenBase get_top_screen()
    {
        return m_screen_stack.Count > 0 ? m_screen_stack[m_screen_stack.Count - 1] : null;
    }

    /// <summary>
    /// Determines whether there is any screen active.
    /// </summary>
    /// <returns><c>true</c> if is there is any screen active; otherwise, <c>false</c>.</returns>
    public bool is_any_active()
    {
        foreach (ScreenBase current in m_screen_stack)
        {
            if (current.IsShowing)
            {
                return true;
            }
        }

        return is_active<ScreenBase>();
    }

    /// <summary>
    /// Navigates backwards.
    /// </summary>
    public void navigate_backwards()
    {
        if (m_screen_stack.Count > 0)
        {
            m_screen_stack[m_screen_stack.Count - 1].navigate_backwards();
        }
    }

    /// <summary>
    /// Toggle Input on the top screen.
    /// </summary>
    /// <param name="requester">Requester.</param>
    /// <param name="enable">If set to <c>true</c> enable.</param>
    public bool toggle_input_top_screen(MonoBehaviour requester, bool enable)
    {
        if (m_screen_stack.Count > 0)
        {
            ScreenBase screen = m_screen_stack[m_screen_stack.Count - 1];

            if (enable)
            {
                screen.enable_input(requester);
            }
            else
            {
                screen.disable_input(requester);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Dismisses the top screen.
    /// </summary>
    public bool dismiss_top_screen()
    {
        if (m_screen_stack.Count == 1 && m_screen_stack[0] == get<ScreenMachines>())
        {
            return false;
        }

        if (m_screen_stack.Count > 0)
        {
            m_screen_stack[m_screen_stack.Count - 1].dismiss();
            return true;
        }

        return false;
    }

    #endregion

    #region CALLBACKS

    /// <summary>
    /// On screen show listener.
    /// </summary>
    /// <param name="screen">Screen.</param>
    private void on_screen_show_listener(ScreenBase screen)
    {
        if (screen != null && !m_screen_stack.Contains(screen))
        {
            if (m_screen_stack.Count > 0)
            {
                NGUITools.SetActive(m_screen_stack[m_screen_stack.Count - 1], false);
            }
            else
            {
                Main.Camera.enabled = false;
            }

            m_screen_stack.Add(screen);
        }
    }

    /// <summary>
    /// On screen dismiss listener.
    /// </summary>
    /// <param name="screen">Screen.</param>
    private void on_screen_dismiss_listener(ScreenBase screen)
    {
        if (screen != null && m_screen_stack.Contains(screen))
        {
            m_screen_stack.Remove(screen);

            if (m_screen_stack.Count > 0)
            {
                NGUITools.SetActive(m_screen_stack[m_screen_stack.Count - 1], true);
                m_screen_stack[m_screen_stack.Count - 1].refresh();
            }
            else if (Main.IsWorldSetup)
            {
                Main.Camera.enabled = true;
            }
        }
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// Instantiate the specified screen.
    /// </summary>
    /// <typeparam name="T">The screen type.</typeparam>
    /// <returns>The instantiated screen.</returns>
    private T instantiate_screen<T>() where T : ScreenBase
    {
        ScreenBase screen = UIPrefabReferences.instantiate<T>(true);
        GameHelper.add_child_to_parent(screen.transform, m_screens_root);
        m_screens[typeof(T)] = screen;
        return screen as T;
    }

    #endregion

    #region MONOBEHAVIOUR METHODS

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        ScreenBase.on_screen_show_event += new Action<ScreenBase>(on_screen_show_listener);
        ScreenBase.on_screen_dismiss_event += new Action<ScreenBase>(on_screen_dismiss_listener);
    }

    #endregion
}
