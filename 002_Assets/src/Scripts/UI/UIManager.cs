/*
 * Central UI controller. It owns the HUD root, creates the bottom and top HUDs, toaster and debug
 * widget on demand, caches per-machine prize atlases, and routes back and menu input. Awake
 * registers the singleton, adjusts the root height for the aspect ratio, shows the loading overlay
 * and subscribes to input, screen and machine-setup events. Start then shows the top HUD, toaster
 * and ScreenMachines. Showing a screen hides the bottom HUD and world fly-offs until the last
 * screen closes. Machine setup hides the HUD and popups behind the loading overlay and restores
 * them when setup completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviourSingleton<UIManager>
{
    #region Properties

    public const float TIMER_POLL_RATE = 0.5f;
    public const int STARTING_RENDER_QUEUE = 3000;

    /// <summary>
    /// Sprite name for each player resource type. Indexing with a type that isn't listed throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<PlayerResourceType, string> PLAYER_RESOURCE_SPRITE_NAMES = new Dictionary<PlayerResourceType, string>
    {
        { PlayerResourceType.CurrencyLimited, "CoinIcon" },
        { PlayerResourceType.CurrencyPrimary, "TicketsIcon" },
        { PlayerResourceType.CurrencyPremium, "GemIcon" },
        { PlayerResourceType.PrizeWheelSpin, "MissionIconSpin" },
        { PlayerResourceType.XP, "StarXP" }
    };

    /// <summary>
    /// Backing fields for the lazily created HUD pieces below. They stay null until first accessed.
    /// </summary>
    private static HUDBottom s_hud_bottom = null;
    private static HUDTop s_hud_top = null;
    private static Toaster s_toaster = null;
    private static WidgetDebug s_widget_debug = null;

    public UIAtlas Atlas16Bit
    {
        get
        {
            return m_atlas_16_bit;
        }
    }
    public UIAtlas Atlas32Bit
    {
        get
        {
            return m_atlas_32_bit;
        }
    }
    public static HUDBottom HUDBottom
    {
        get
        {
            // On first access the prefab is instantiated and parented under m_hud_root through the
            // UIManager instance, and later calls return the same object. A destroyed object
            // compares equal to null in Unity, so it is rebuilt on the next access. HUDTop,
            // Toaster and WidgetDebug follow the same pattern.
            if (s_hud_bottom == null)
            {
                s_hud_bottom = UIPrefabReferences.instantiate<HUDBottom>(true);
                s_hud_bottom.transform.add_child_to_parent(MonoBehaviourSingleton<UIManager>.Instance.m_hud_root, true);
            }
            return s_hud_bottom;
        }
    }
    public static HUDTop HUDTop
    {
        get
        {
            if (s_hud_top == null)
            {
                s_hud_top = UIPrefabReferences.instantiate<HUDTop>(true);
                s_hud_top.transform.add_child_to_parent(MonoBehaviourSingleton<UIManager>.Instance.m_hud_root, true);
            }
            return s_hud_top;
        }
    }
    public static Toaster Toaster
    {
        get
        {
            if (s_toaster == null)
            {
                s_toaster = UIPrefabReferences.instantiate<Toaster>(true);
                s_toaster.transform.add_child_to_parent(MonoBehaviourSingleton<UIManager>.Instance.m_hud_root, true);
            }
            return s_toaster;
        }
    }
    public static WidgetDebug WidgetDebug
    {
        get
        {
            if (s_widget_debug == null)
            {
                s_widget_debug = UIPrefabReferences.instantiate<WidgetDebug>(true);
                s_widget_debug.transform.add_child_to_parent(MonoBehaviourSingleton<UIManager>.Instance.m_hud_root, true);
            }
            return s_widget_debug;
        }
    }

    #endregion
    #region Public

    /// <summary>
    /// Returns the prize atlas for a machine type, using the cache first. On a miss it loads from
    /// Resources paths built from the enum name, for example Atlases/AtlasPrizesX and
    /// Textures/Prizes/PrizesX for a member named X.
    /// </summary>
    public UIAtlas get_atlas(MachineType machine_type)
    {
        UIAtlas atlas = null;
        // An entry that unload_atlas_coroutine set to null counts as a miss, so the atlas and its
        // texture are loaded again.
        if (!m_machine_prize_atlases.TryGetValue(machine_type, out atlas) || atlas == null)
        {
            atlas = Resources.Load(string.Format("Atlases/AtlasPrizes{0}", machine_type.ToString()), typeof(UIAtlas)) as UIAtlas;
            // Reassigning the texture restores what unload_atlas_coroutine cleared from the atlas
            // material.
            atlas.spriteMaterial.mainTexture = Resources.Load(string.Format("Textures/Prizes/Prizes{0}", machine_type.ToString()), typeof(Texture2D)) as Texture2D;
            m_machine_prize_atlases[machine_type] = atlas;
        }
        return atlas;
    }
    public void unload_atlas(MachineType machine_type)
    {
        // Unloading is deferred to a coroutine, so the texture is released only after the current
        // frame.
        StartCoroutine(unload_atlas_coroutine(machine_type));
    }
    public void open_url(string url)
    {
        // Null or empty URLs are ignored. Without a connection, a generic error popup is shown
        // instead of opening the link.
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        if (NetworkStateManager.isConnected)
        {
            Application.OpenURL(url);
        }
        else
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
        }
    }

    /// <summary>
    /// Back input goes to the topmost active layer in order: tutorial, then popup, then screen.
    /// With nothing open, it opens ScreenMachines.
    /// </summary>
    public void navigate_backwards()
    {
        if (MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
        {
            MonoBehaviourSingleton<TutorialManager>.Instance.navigate_backwards();
        }
        else if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active())
        {
            MonoBehaviourSingleton<PopupManager>.Instance.navigate_backwards();
        }
        else if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
        {
            // An open screen is kept while top HUD input is disabled.
            if (!HUDTop.InputDisabled)
            {
                MonoBehaviourSingleton<ScreenManager>.Instance.navigate_backwards();
            }
        }
        else if (!HUDTop.InputDisabled && MonoBehaviourSingleton<Rope>.Instance.State == RopeState.Idle && ClawManager.Current.State == ClawState.Idle)
        {
            MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().show();
        }
    }
    /// <summary>
    /// Reports whether any T under root (by default m_hud_root) is showing. UIBase subclasses are
    /// checked through IsShowing, including those on inactive objects. Other components count only
    /// when their own GameObject is active.
    /// </summary>
    public bool is_active<T>(Transform root = null) where T : Component
    {
        if (root == null)
        {
            root = m_hud_root.transform;
        }
        // Covers the case where m_hud_root is unassigned and no root was passed.
        if (root == null)
        {
            return false;
        }
        if (typeof(T).IsSubclassOf(typeof(UIBase))) // custom UIBase
        {
            // The T[] is reinterpreted as UIBase[] through object. Array covariance allows this
            // because T derives from UIBase in this branch.
            UIBase[] ui_bases = (object)root.GetComponentsInChildren<T>(true) as UIBase[];
            foreach (UIBase ui_base in ui_bases)
            {
                if (ui_base.IsShowing)
                {
                    return true;
                }
            }
        }
        else
        {
            // Without includeInactive, components on inactive objects are not returned at all.
            Component[] components = root.GetComponentsInChildren<T>();
            foreach (Component component in components)
            {
                if (component.gameObject.activeSelf)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private IEnumerator unload_atlas_coroutine(MachineType machine_type)
    {
        // The texture is released only after the current frame has rendered.
        yield return new WaitForEndOfFrame();
        UIAtlas atlas = null;
        if (m_machine_prize_atlases.TryGetValue(machine_type, out atlas))
        {
            Texture texture = atlas.spriteMaterial.mainTexture;
            atlas.spriteMaterial.mainTexture = null;
            Resources.UnloadAsset(texture);
            // The key is kept with a null value, which get_atlas treats as needing a reload. The
            // atlas itself stays loaded and is marked changed so its widgets refresh without the
            // texture.
            m_machine_prize_atlases[machine_type] = null;
            atlas.MarkAsChanged();
        }            
    }

    #endregion

    #region Private

    [SerializeField]
    private UIAtlas m_atlas_16_bit;

    [SerializeField]
    private UIAtlas m_atlas_32_bit;

    [SerializeField]
    private Transform m_hud_root;

    [SerializeField]
    private GameObject m_loading;

    [SerializeField]
    private UILabel m_loading_label;

    /// <summary>
    /// Prize atlas cache filled by get_atlas. Unloaded entries keep their key with a null value.
    /// </summary>
    private Dictionary<MachineType, UIAtlas> m_machine_prize_atlases = new Dictionary<MachineType, UIAtlas>();

    private void on_android_menu_button_listener()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ButtonMinor);
        // The menu button toggles settings. An open settings popup is closed first. Otherwise
        // settings opens only when input is enabled and no popup or tutorial is active.
        if (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupSettings>())
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().dismiss();
            return;
        }
        if (HUDTop.InputDisabled || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
        {
            return;
        }
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().show();
    }
    private void on_android_back_button_listener()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ButtonMinor);
        navigate_backwards();
    }
    private void on_unavailable_button_listener()
    {
        // With no current button, there is nothing to trace back to a UIBase.
        if (UIButton.current == null)
        {
            return;
        }
        // The nearest UIBase above the pressed button revalidates its disabled-input requests, and
        // then the insufficient sound plays.
        UIBase ui = NGUITools.FindInParents<UIBase>(UIButton.current.transform);
        if (ui != null)
        {
            ui.validate_disable_input_requests();
        }
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.GrabButtonInsufficient);
    }

    #endregion

    #region Screen Callbacks

    private void on_screen_show_listener(ScreenBase screen)
    {
        // Any screen showing hides the bottom HUD and the world fly-off depth.
        // on_screen_dismiss_listener brings them back.
        if (is_active<HUDBottom>())
        {
            MonoBehaviourSingleton<FlyoffManager>.Instance.toggle_depth(FlyoffDepth.World, false);
            HUDBottom.dismiss();
        }
    }
    private void on_screen_dismiss_listener(ScreenBase screen)
    {
        // They are restored only when the last screen closes and the world is set up, so closing
        // one of several open screens changes nothing.
        if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() && Main.IsWorldSetup)
        {
            MonoBehaviourSingleton<FlyoffManager>.Instance.toggle_depth(FlyoffDepth.World, true);
            HUDBottom.show();
        }
    }

    #endregion
    #region Machine Setup Listeners

    private void on_machine_setup_start_listener(Machine machine)
    {   
        NGUITools.SetActive(m_loading, true);
        m_loading_label.text = StringDefinitions.get_loading_screen_string();
        // The previous machine's prize atlas is unloaded only when switching to a different
        // machine, so setting up the same machine again keeps its atlas.
        if (MachineManager.CurrentMachine != null && MachineManager.CurrentMachine != machine)
        {
            unload_atlas(MachineManager.CurrentMachine.MachineType);
        }
        if (is_active<HUDBottom>())
        {
            HUDBottom.dismiss();
        }
        if (is_active<HUDTop>())
        {
            HUDTop.dismiss();
        }
        if (is_active<Toaster>())
        {
            Toaster.dismiss();
        }
        // on_machine_setup_complete_listener restores the HUD pieces and all fly-off depths, but
        // the dismissed popups are not reopened.
        MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all();
        MonoBehaviourSingleton<FlyoffManager>.Instance.toggle_all_depths(false);
    }
    private void on_machine_setup_complete_listener(Machine machine)
    {
        NGUITools.SetActive(m_loading, false);
        HUDBottom.show();
        HUDTop.show();
        Toaster.show();
        MonoBehaviourSingleton<FlyoffManager>.Instance.toggle_all_depths(true);
    }

    #endregion

    /// <summary>
    /// Shows the initial UI. In debug builds it waits one fixed update before initialising the
    /// debug widget.
    /// </summary>
    private IEnumerator wait_to_show_coroutine()
    {
        HUDTop.show();
        Toaster.show();
        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMachines>().show();
        if (Debug.isDebugBuild)
        {
            yield return new WaitForFixedUpdate();
            WidgetDebug.init();
        }
    }

    void Start()
    {
        StartCoroutine(wait_to_show_coroutine());
    }
    void Awake()
    {
        // Instance is assigned here, so the lazy HUD properties, which read m_hud_root through it,
        // work from Start onward.
        MonoBehaviourSingleton<UIManager>.Instance = this;

        UIRoot ui_root = GetComponent<UIRoot>();
        // For screens proportionally taller than 16:9, manualHeight grows so the virtual width
        // stays at manualHeight * 16 / 9. For example, at 1024x768 the ratio is 0.75, and a
        // manualHeight of 720 becomes round(720 * 0.75 * 16 / 9) = 960. At 16:9 or wider, it is
        // left unchanged.
        float screen_height_ratio = (float)Screen.height / (float)Screen.width;
        if (screen_height_ratio > 0.5625f)
        {
            ui_root.manualHeight = Mathf.RoundToInt(ui_root.manualHeight * screen_height_ratio * 16.0f / 9.0f);
        }

        // The loading overlay starts visible. on_machine_setup_complete_listener hides it.
        NGUITools.SetActive(m_loading, true);

        // These subscriptions connect input, screen and machine-setup events to the private
        // listeners above.
        InputHandler.on_android_back_button_event += on_android_back_button_listener;
        InputHandler.on_android_menu_button_event += on_android_menu_button_listener;
        UIButton.on_unavailable_button_click += on_unavailable_button_listener;
        ScreenBase.on_screen_show_event += on_screen_show_listener;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
        Main.on_machine_setup_start_event += on_machine_setup_start_listener;
        Main.on_machine_setup_complete_event += on_machine_setup_complete_listener;
    }
}
