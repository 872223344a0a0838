/*
 * Pools, spawns and tracks flyoff animations by exact type, and runs the reward sequence that
 * flies resource sprites toward a HUD widget. A flyoff is taken from its type's pool or
 * instantiated under the panel for its depth, then recorded in active lists keyed by type and,
 * when mapped, by player resource, and played. The static dismiss event sends finished flyoffs
 * back from those lists into the pool. Durations, resource mappings and bonus flags come through
 * the register methods; when one is missing, register_flyoff is called and the lookup retried,
 * with -1 returned if it still fails. Awake must run before any show call, since it fills the
 * depth-to-panel map and subscribes to dismissal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FlyoffManager : MonoBehaviourSingleton<FlyoffManager>
{
    //--------------------------------------------------
    // Editor Properties
    //--------------------------------------------------
    #region EditorProperties

    [SerializeField] private TransformTracker m_claw_tracker		       = null;
    /// <summary>
    /// Awake copies these panels into m_panel_transforms; a flyoff counts as managed only while it
    /// is parented to the panel for its own depth.
    /// </summary>
    [SerializeField] private Transform        m_panel_transform_popups    = null;
    [SerializeField] private Transform        m_panel_transform_screens   = null;
    [SerializeField] private Transform        m_panel_transform_world     = null;
    /// <summary>
    /// Seconds between consecutive spawns in a batch; get_flyoff_duration also adds it once per
    /// counted flyoff to a type's duration.
    /// </summary>
    [SerializeField] private float            m_spawn_delay               = 0.0f;
    /// <summary>
    /// Extra seconds added to the resource text's show delay when the flyoff type is registered as
    /// a bonus.
    /// </summary>
    [SerializeField] private float            m_bonus_text_delay          = 0.0f;
    /// <summary>
    /// These three shape get_flyoff_count: amounts up to m_count_linear_cap map one to one, larger
    /// ones add the excess raised to m_count_exponent, and the result is capped at m_count_max.
    /// </summary>
    [SerializeField] private float            m_count_exponent            = 0.0f;
    [SerializeField] private int              m_count_max;
    [SerializeField] private int              m_count_linear_cap;
    /// <summary>
    /// Ceiling on active flyoffs across all types; show_resource_flyoffs trims each batch to the
    /// room left, but never below one.
    /// </summary>
    [SerializeField] private int              m_total_resource_max;

    #endregion
    
    //--------------------------------------------------
    // Initialization Properties
    //--------------------------------------------------
    #region InitializationProperties

    private Dictionary<FlyoffDepth, Transform>                     m_panel_transforms          = new Dictionary<FlyoffDepth, Transform>();
    /// <summary>
    /// Active flyoffs grouped by the resource their type maps to, so is_any_active(resource) can
    /// tell whether a widget still has sprites in flight.
    /// </summary>
    private Dictionary<PlayerResourceType, List<FlyoffBase>>       m_active_flyoffs_resource   = new Dictionary<PlayerResourceType, List<FlyoffBase>>();
    /// <summary>
    /// Active flyoffs keyed by type; show_flyoff adds to these lists and the dismiss listener
    /// removes from them, and emptied lists stay in the dictionary.
    /// </summary>
    private Dictionary<Type,               List<FlyoffBase>>       m_active_flyoffs            = new Dictionary<Type, List<FlyoffBase>>();
    /// <summary>
    /// Idle instances ready for reuse, keyed by runtime type; filled by the dismiss listener, which
    /// register_flyoff also calls on each new instance.
    /// </summary>
    private Dictionary<Type,               List<FlyoffBase>>       m_flyoff_pool               = new Dictionary<Type, List<FlyoffBase>>();
    /// <summary>
    /// Filled by register_resource; only types found here are tracked per resource and can pause a
    /// widget.
    /// </summary>
    private Dictionary<Type,               PlayerResourceType>     m_flyoff_to_player_resource = new Dictionary<Type, PlayerResourceType>();
    /// <summary>
    /// Filled by register_duration; the base seconds that get_flyoff_duration extends with spawn
    /// gaps.
    /// </summary>
    private Dictionary<Type,               float>                  m_durations                 = new Dictionary<Type, float>();
    private List<Type>                                             m_bonus_types               = new List<Type>();

    #endregion

    /// <summary>
    /// Near-zero scale that hides a panel while leaving it and its children active.
    /// </summary>
    public static readonly Vector3 HIDDEN_SCALE = new Vector3(1.0E-04f, 1.0E-04f, 1.0E-04f);

    public float SpawnDelay
    {
        get
        {
            return m_spawn_delay;
        }
    }

    //--------------------------------------------------
    // Panel Toggling
    //--------------------------------------------------
    #region ActivationManagement

    public void toggle_depth(FlyoffDepth depth, bool visible)
    {
        // Throws KeyNotFoundException for a depth that Awake did not map.
        m_panel_transforms[depth].localScale = visible ? MathHelper.VECTOR3_ONE : FlyoffManager.HIDDEN_SCALE;
    }

    public void toggle_all_depths(bool visible)
    {
        toggle_depth(FlyoffDepth.Popups, visible);
        toggle_depth(FlyoffDepth.Screens, visible);
        toggle_depth(FlyoffDepth.World,   visible);
    }
    
    #endregion

    //--------------------------------------------------
    // Flyoff Registration
    //--------------------------------------------------
    #region Registration

    public void register_duration(Type type, float duration)
    {
        // A later registration for the same type overwrites the earlier one.
        m_durations[type] = duration;
    }

    public void register_resource(Type type, PlayerResourceType resource)
    {
        m_flyoff_to_player_resource[type] = resource;
    }

    public void register_bonus(Type type)
    {
        // Only membership matters here; get_resource_text_options tests it with Contains.
        m_bonus_types.Add(type);
    }

    #endregion

    //--------------------------------------------------
    // Flyoff Explicit Play/Building
    //--------------------------------------------------
    #region FlyoffAssociation

    public bool is_active<T>() where T : FlyoffBase
    {
        // Looks only at the list stored under typeof(T); flyoffs shown through another type
        // argument are not counted.
        List<FlyoffBase> active_flyoffs = null;
        if (m_active_flyoffs.TryGetValue(typeof(T), out active_flyoffs))
        {
            return active_flyoffs.Count > 0;
        }

        return false;
    }

    public bool is_any_active(List<Type> exclusions = null)
    {
        // Returns true at the first non-empty list whose type is not excluded; a null exclusion
        // list excludes nothing.
        foreach (KeyValuePair<Type, List<FlyoffBase>> kvp in m_active_flyoffs)
        {
            if (exclusions != null && exclusions.Contains(kvp.Key))
            {
                continue;
            }

            if (kvp.Value.Count > 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool is_any_active(PlayerResourceType resource_type)
    {
        // Invalid short-circuits to false without a lookup.
        if (resource_type == PlayerResourceType.Invalid)
        {
            return false;
        }

        List<FlyoffBase> active_flyoffs = null;
        if (m_active_flyoffs_resource.TryGetValue(resource_type, out active_flyoffs))
        {
            return active_flyoffs.Count > 0;
        }

        return false;
    }

    public int num_active_flyoffs()
    {
        // Sums every per-type active list; show_resource_flyoffs uses this to stay under
        // m_total_resource_max.
        int output = 0;
        foreach (KeyValuePair<Type, List<FlyoffBase>> kvp in m_active_flyoffs)
        {
            output += kvp.Value.Count;
        }
        
        return output;
    }

    /// <summary>
    /// This is basically just an explicit way to show a given flyoff X number of times with a set delay between each.
    /// </summary>
    public float show_flyoffs<T>(Choreography.Options options_template, int flyoff_count, float delay = 0.0f) where T : FlyoffBase
    {
        // Start delays grow by m_spawn_delay: with delay 0.5, spawn delay 0.1 and three flyoffs,
        // they start at 0.5, 0.6 and 0.7.
        for (int i = 0; i < flyoff_count; ++i)
        {
            Choreography.Options options = options_template;
            options.show_delay = delay;

            show_flyoff<T>(options);
            delay += m_spawn_delay;
        }
        
        // The returned duration excludes the starting delay and passes flyoff_count through
        // get_flyoff_count, so past the linear cap it can count fewer gaps than were spawned.
        return get_flyoff_duration<T>(flyoff_count);
    }

    public T show_flyoff<T>(Choreography.Options options) where T : FlyoffBase
    {
        T output = null;

        List<FlyoffBase> flyoffs = null;
        // Takes the front of this type's pool; pool entries are keyed by their runtime type, so
        // they cast to T.
        if (m_flyoff_pool.TryGetValue(typeof(T), out flyoffs) && flyoffs.Count > 0)
        {
            output = flyoffs[0] as T;
            flyoffs.RemoveAt(0);
        }

        if (output == null)  // Instantiate new
        {
            // A new instance goes under the panel for its own Depth; the dismiss listener later
            // pools it only while that parent is unchanged.
            output = UIPrefabReferences.instantiate<T>(false);
            GameHelper.add_child_to_parent(output.transform, m_panel_transforms[output.Depth], true);
        }

        PlayerResourceType resource_type = PlayerResourceType.Invalid;
        // Types mapped to a resource are also tracked per resource, which feeds
        // is_any_active(resource) and the widget pause check.
        if (m_flyoff_to_player_resource.TryGetValue(typeof(T), out resource_type))
        {
            if (!m_active_flyoffs_resource.TryGetValue(resource_type, out flyoffs))
            {
                flyoffs = new List<FlyoffBase>();
                m_active_flyoffs_resource[resource_type] = flyoffs;
            }

            flyoffs.Add(output);
        }

        if (!m_active_flyoffs.TryGetValue(typeof(T), out flyoffs))
        {
            flyoffs = new List<FlyoffBase>();
            m_active_flyoffs[typeof(T)] = flyoffs;
        }

        flyoffs.Add(output);
        output.play(options);

        return output;
    }

    public float show_popup_resource_flyoffs(MonoBehaviour requestor, PlayerResourceType resource_type, int amount, float delay = 0f, Transform start = null, int variant = 0)
    {
        // Uses the requestor itself if it is a UIBase, else its nearest UIBase ancestor, as the
        // owner of the HUD input lock.
        UIBase ui_requestor = ((requestor is UIBase) ? requestor : NGUITools.FindInParents<UIBase>(requestor.transform)) as UIBase;
        UIManager.HUDTop.disable_input(ui_requestor);

        // Unhandled resource types, and CurrencyPremium with a variant other than 0 or 1, spawn
        // nothing and leave the duration at 0.
        float flyoff_duration = 0.0f;
        if (resource_type == PlayerResourceType.CurrencyLimited)
        {
            flyoff_duration = show_resource_flyoffs<FlyoffPopupCurrencyLimited00>(amount, 0.0f, start, true);
        }
        else if (resource_type == PlayerResourceType.CurrencyPrimary)
        {
            flyoff_duration = show_resource_flyoffs<FlyoffPopupCurrencyPrimary00>(amount, 0.0f, start, true);
        }
        else if (resource_type == PlayerResourceType.CurrencyPremium)
        {
            if (variant == 0)
            {
                flyoff_duration =  show_resource_flyoffs<FlyoffPopupCurrencyPremium00>(amount, 0.0f, start, true);
            }
            else if (variant == 1)
            {
                flyoff_duration =  show_resource_flyoffs<FlyoffPopupCurrencyPremium01>(amount, 0.0f, start, true);
            }
        }
        else if (resource_type == PlayerResourceType.XP)
        {
            flyoff_duration =  show_resource_flyoffs<FlyoffPopupXP>(amount, 0.0f, start, true);
        }
        
        // Input returns after the sprites' duration plus one FlyoffTextUp duration, the same span
        // after which show_resource_flyoffs restores a pulled widget.
        UIManager.HUDTop.enable_input(ui_requestor, flyoff_duration + get_flyoff_duration<FlyoffTextUp>());
        return flyoff_duration;
    }

    public float show_claw_resource_flyoffs(PlayerResourceType resource_type, int amount, float delay = 0.0f)
    {
        // The tracker is activated and pointed at the current claw, and its Transform is the start
        // of every sprite's path.
        NGUITools.SetActive(m_claw_tracker, true);
        m_claw_tracker.Target = ClawManager.Current.transform;

        float flyoff_duration = 0f;
        if (resource_type == PlayerResourceType.CurrencyLimited)
        {
            flyoff_duration =  show_resource_flyoffs<FlyoffClawCurrencyLimited>(amount, 0.0f, m_claw_tracker.Transform);
        }
        else if (resource_type == PlayerResourceType.CurrencyPrimary)
        {
            flyoff_duration =  show_resource_flyoffs<FlyoffClawCurrencyPrimary>(amount, 0.0f, m_claw_tracker.Transform);
        }
        else if (resource_type == PlayerResourceType.CurrencyPremium)
        {
            flyoff_duration = show_resource_flyoffs<FlyoffClawCurrencyPremium>(amount, 0.0f, m_claw_tracker.Transform);
        }
        else if (resource_type == PlayerResourceType.XP)
        {
            flyoff_duration = show_resource_flyoffs<FlyoffClawXP>(amount, 0.0f, m_claw_tracker.Transform);
        }

        // Deactivated again once the returned duration has elapsed.
        GameHelper.wait_to_call(this, () => 
        {
            NGUITools.SetActive(m_claw_tracker, false);
        }, flyoff_duration);
        
        return flyoff_duration;
    }

    public float show_resource_flyoffs<T>(int amount, float delay = 0.0f, object start = null, bool pull_widget = false) where T : FlyoffPlayerResource
    {
        // A missing mapping triggers register_flyoff and a retried lookup; a type still unmapped
        // returns -1 without spawning anything.
        if (!m_flyoff_to_player_resource.ContainsKey(typeof(T)))
        {
            register_flyoff<T>();
        }

        // Grab the player resource type
        PlayerResourceType resource_type = PlayerResourceType.Invalid;
        if (!m_flyoff_to_player_resource.TryGetValue(typeof(T), out resource_type))
        {
            return -1.0f;
        }

        // Pause widget updates
        WidgetPlayerResource player_resource_widget = UIManager.HUDTop.get_widget(resource_type);
        // The widget is paused only when no flyoff of this resource is already active; the first
        // sprite of this batch unpauses it later.
        if (!is_any_active(resource_type) && !player_resource_widget.Paused)
        {
            player_resource_widget.pause();
        }

        // Thrust the widget above other elements
        if (pull_widget)
        {
            // pull_to_foreground runs after the starting delay, while restore_parent below runs
            // after the sprites plus text duration measured from this call, not from delay.
            GameHelper.wait_to_call(this, player_resource_widget.pull_to_foreground, delay);
        }

        // Determine how many flyoff sprites to use
        int flyoff_count = Mathf.Max(1, Mathf.Min(get_flyoff_count(amount), m_total_resource_max-num_active_flyoffs()));

        // Calculate the duration (It's the same for every flyoff since it's the same prefab)
        float flyoff_duration = get_flyoff_duration<T>(flyoff_count);

        // Spawn/play the text-up animation
        show_flyoff<FlyoffTextUp>(get_resource_text_options<T>(player_resource_widget, amount, flyoff_duration+delay));

        // Spawn/play the 'FlyoffPlayerResource'-derived flyoff(s)
        for (int i = 0; i < flyoff_count; ++i)
        {
            // flyoff_count was clamped to the room under m_total_resource_max but never below one:
            // with a cap of 20 and 18 active, 5 wanted becomes 2; with 20 active it becomes 1.
            Choreography.Options options = new Choreography.Options();
            options.show_delay                = delay;
            options.bezier_options.start      = start;
            options.bezier_options.end        = player_resource_widget.FlyoffDestination;

            // Only the first sprite carries the unpause callback, so the widget resumes when that
            // sprite's bezier finishes.
            if (i == 0)
            {
                options.bezier_options.on_finished_event += player_resource_widget.unpause;
            }

            show_flyoff<T>(options);
            delay += m_spawn_delay;
        }
        
        // Restore the widget depth
        if (pull_widget)
        {
            GameHelper.wait_to_call(this, player_resource_widget.restore_parent, flyoff_duration+get_flyoff_duration<FlyoffTextUp>());
        }

        // The returned duration excludes the starting delay.
        return flyoff_duration;
    }

    public float get_flyoff_duration<T>(int amount = 1) where T : FlyoffBase
    {
        // Same lazy registration as show_resource_flyoffs, returning -1 for a type that still has
        // no duration.
        if (!m_durations.ContainsKey(typeof(T)))
        {
            register_flyoff<T>();
        }

        float flyoff_duration = 0f;
        if (!m_durations.TryGetValue(typeof(T), out flyoff_duration))
        {
            return -1.0f;
        }

        // Base duration plus one spawn gap per counted flyoff: duration 1.2, spawn delay 0.1 and
        // amount 3 within the linear cap give 1.5.
        return flyoff_duration + (get_flyoff_count(amount) * m_spawn_delay);
    }

    /// <summary>
    /// With linear cap 10, exponent 0.5 and max 20: amount 7 gives 7, amount 35 gives
    /// ceil(25^0.5)+10 = 15, and amount 500 gives ceil(490^0.5)+10 = 33, capped to 20; zero or
    /// negative amounts are returned unchanged.
    /// </summary>
    private int get_flyoff_count(int amount)
    {
        // We want to be linear up to a certain threshold, since it looks weird to start spawning multiple 10s, then transitioning to a single 100
        // Also, we cap the total number of flyoffs spawned
        return (amount <= m_count_linear_cap) ? amount : Mathf.Min(Mathf.CeilToInt(Mathf.Pow(amount - m_count_linear_cap, m_count_exponent)) + m_count_linear_cap, m_count_max);
    }

    private Choreography.Options get_resource_text_options<T>(WidgetPlayerResource widget, int amount, float delay) where T : FlyoffPlayerResource
    {
        Choreography.Options output = new Choreography.Options();
        output.show_delay         = delay;
        // No bezier end is set, so FlyoffTextUp.play keeps its default path; show_resource_flyoffs
        // passes the sprites' duration plus its starting delay as this delay.
        output.choreography_origin = widget.FlyoffTextOrigin;

        // Bonus types get the bonus string and wait m_bonus_text_delay longer than ordinary ones.
        if (m_bonus_types.Contains(typeof(T)))
        {
            output.text = StringDefinitions.build_bonus_string(widget.ResourceType, amount);
            output.show_delay += m_bonus_text_delay;
        }
        else
        {
            output.text = StringDefinitions.build_string(widget.ResourceType, amount);
        }
        return output;
    }
    
    #endregion

    //--------------------------------------------------
    // Flyoff Registration
    //--------------------------------------------------
    #region FlyoffRegistration

    private T register_flyoff<T>() where T : FlyoffBase
    {
        // Builds an inactive instance under its depth panel and hands it straight to the dismiss
        // listener, which puts it in this type's pool so the next show_flyoff reuses it.
        T output = UIPrefabReferences.instantiate<T>();
        GameHelper.add_child_to_parent(output.transform, m_panel_transforms[output.Depth], true);
        NGUITools.SetActive(output.gameObject, false);

        on_flyoff_dimsiss_listener(output);

        return output;
    }

    private void on_flyoff_dimsiss_listener(FlyoffBase flyoff)
    {
        // Flyoffs not parented to their depth panel are ignored and never pooled.
        if (flyoff.transform.parent != m_panel_transforms[flyoff.Depth])
        {
            return;
        }
        Type type = flyoff.GetType();

        List<FlyoffBase> flyoffs = null;
        PlayerResourceType resource_type = PlayerResourceType.Invalid;

        // Both active-list removals are guarded by Contains, so a flyoff that was never active,
        // such as a fresh one from register_flyoff, is simply pooled.
        if (m_flyoff_to_player_resource.TryGetValue(type, out resource_type))
        {
            if (m_active_flyoffs_resource.TryGetValue(resource_type, out flyoffs) && flyoffs.Contains(flyoff))
            {
                flyoffs.Remove(flyoff);
            }
        }

        if (m_active_flyoffs.TryGetValue(type, out flyoffs) && flyoffs.Contains(flyoff))
        {
            flyoffs.Remove(flyoff);
        }

        if (!m_flyoff_pool.TryGetValue(type, out flyoffs))
        {
            flyoffs = new List<FlyoffBase>();
            m_flyoff_pool[type] = flyoffs;
        }

        flyoffs.Add(flyoff);
    }

    #endregion

    //--------------------------------------------------
    // Initialization
    //--------------------------------------------------
    #region Initialization

	private void Awake()
    {
        // Every spawn and the dismiss listener index m_panel_transforms, so this map must be
        // filled before any show call.
        Instance = this;

        m_panel_transforms[FlyoffDepth.Popups] = m_panel_transform_popups;
        m_panel_transforms[FlyoffDepth.Screens]  = m_panel_transform_screens;
        m_panel_transforms[FlyoffDepth.World]    = m_panel_transform_world;

        // This subscription to the static dismiss event is what moves finished flyoffs from the
        // active lists back into the pool.
        FlyoffBase.on_dismiss_event += on_flyoff_dimsiss_listener;
	}

    #endregion
}
