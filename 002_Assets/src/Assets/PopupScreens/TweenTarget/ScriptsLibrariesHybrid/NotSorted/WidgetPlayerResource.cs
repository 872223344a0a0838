/*
 * Keeps an on-screen counter for one player resource in step with the resource manager, easing
 * toward new amounts instead of jumping. Changes arrive through on_resource_changed_listener,
 * which starts change_display_coroutine. That coroutine moves the shown value toward the target
 * each fixed update and calls set_widgets, which also drives the level label, progress bar and
 * next-level reward when the resource is XP. Callers can hold the animation with matched pause and
 * unpause calls, and can move the widget under a foreground panel and back with pull_to_foreground
 * and restore_parent.
 */
using UnityEngine;
using System.Collections;

public class WidgetPlayerResource : MonoBehaviour
{
    //  This prevents NGUI from freaking out w/ huge float values for its 'alpha' of the impact tween
    const float FLOAT_CLAMP = 100000f;

    [SerializeField] PlayerResourceType m_resource_type;
    [SerializeField] GameObject m_display_max;
    [SerializeField] Transform m_widget_reward_attach;
    [SerializeField] UIPanel m_panel_foreground;

    [SerializeField] Transform m_flyoff_destination;
    [SerializeField] Transform m_flyoff_text_origin;
    [SerializeField] UITweener m_impact_tween;
    [SerializeField] ParticleSystem[] m_impact_particles;
    [SerializeField] UISlider m_progress_slider;
    [SerializeField] UILabel m_label;
    [SerializeField] UILabel m_label_level;

    [SerializeField] float m_frame_delta;
    [SerializeField] float m_min_particle_time;
    [SerializeField] float m_min_impact_time;

    WidgetRewardIcon m_widget_reward;
    UIWidget[] m_widgets;

    Transform m_transform;
    Transform m_parent;
    /// <summary>
    /// These are countdowns in seconds for how long the impact particles and impact tween stay on
    /// after an animated change.
    /// </summary>
    float m_remaining_particle_time;
    float m_remaining_impact_time;

    /// <summary>
    /// DisplayValue is m_display_value_base plus the rounded counter. The animation only moves the
    /// counter, so fractional steps can build up.
    /// </summary>
    float m_display_value_counter;
    int m_display_value_base;
    int m_display_value_target;
    /// <summary>
    /// This counts outstanding pause calls and never drops below zero.
    /// </summary>
    int m_pause_requests;
    bool m_display_updating;

    public bool Paused { get { return m_pause_requests > 0; } }
    public PlayerResourceType ResourceType { get { return m_resource_type; } }
    public Transform FlyoffDestination { get { return m_flyoff_destination; } }
    public Transform FlyoffTextOrigin { get { return m_flyoff_text_origin; } }
    public int DisplayValue 
    { 
        get { return m_display_value_base + Mathf.RoundToInt(m_display_value_counter); } 
        // Assigning folds everything into the base, zeroes the counter and clears
        // m_display_updating, which is what ends the animation loop.
        private set
        { 
            m_display_value_base = value;
            m_display_value_counter = 0f; 
            m_display_updating = false;
        }
    }

    /// <summary>
    /// Each call needs a matching unpause. A positive pull_delay also schedules pull_to_foreground
    /// after that many seconds.
    /// </summary>
    public void pause(float pull_delay = -1f)
    {
        m_pause_requests = Mathf.Max(0, m_pause_requests + 1);

        if (pull_delay > 0f)
        {
            GameHelper.wait_to_call(this, new System.Action(pull_to_foreground), pull_delay);
        }
    }

    public void unpause()
    {
        m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
    }

    public void pull_to_foreground()
    {
        if (m_transform.parent == m_panel_foreground.transform)
        {
            return;
        }
        
        m_transform.parent = m_panel_foreground.transform;

        // ParentHasChanged is called on every cached widget so NGUI re-links them under the new
        // parent's panel.
        foreach (var widget in m_widgets)
        {
            widget.ParentHasChanged();
        }
    }

    public void restore_parent()
    {
        if (m_transform.parent == m_parent)
        {
            return;
        }
        
        // m_parent was captured in Awake.
        m_transform.parent = m_parent;

        foreach (var widget in m_widgets)
        {
            widget.ParentHasChanged();
        }
    }

    public void refresh()
    {
        update_display(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type), true);
    }

    void update_display(int new_value, bool immediate)
    {
        if (immediate)
        {
            DisplayValue = new_value;
            set_widgets();
        }
        else
        {
            StartCoroutine(change_display_coroutine(new_value));
        }
    }

    void set_widgets()
    {
        if (m_display_updating)
        {
            m_label.text = DisplayValue.ToString("N0");
            m_impact_tween.enabled = MonoBehaviourSingleton<FlyoffManager>.Instance.is_any_active(m_resource_type);

            // m_remaining_particle_time equals its start value only before the first decrement of
            // a run, so particles switch on at most once per run, and only when counting up.
            if (m_remaining_particle_time == m_min_particle_time && m_display_value_target > DisplayValue && m_impact_particles.Length > 0 && !m_impact_particles[0].gameObject.activeSelf)
            {
                NGUITools.SetActive(m_impact_particles, true);
            }

            m_remaining_particle_time -= Time.deltaTime;
            m_remaining_impact_time -= Time.deltaTime;
        }
        else
        {
            // Outside an animation the label reads the manager's current amount directly.
            m_label.text = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type).ToString("N0");
            NGUITools.SetActive(m_display_max, MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(m_resource_type));
        }

        if (m_resource_type == PlayerResourceType.XP)
        {
            set_xp();
        }
    }

    void set_xp()
    {
        // While animating, the level label and bar follow the displayed XP rather than the real
        // total.
        var xp = (m_display_updating ? DisplayValue : MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type));
        var level = MonoBehaviourSingleton<Player>.Instance.get_level_from_total_xp(xp);
        var label_level = level.ToString("N0");

        // The reward icon is created on first need and repopulated only when the level text
        // changes. For example, on reaching level 7 it shows the reward for level 8.
        if (m_label_level.text != label_level)
        {
            if (m_widget_reward == null)
            {
                m_widget_reward = UIPrefabReferences.instantiate<WidgetRewardIcon>(m_widget_reward_attach);
                m_widgets = GetComponentsInChildren<UIWidget>(true); // update for new child
            }

            var options = new WidgetRewardIcon.Options
            {
                reward = MonoBehaviourSingleton<LevelRewardManager>.Instance.get_reward(level + 1)
            };

            m_widget_reward.popuplate(options);
        }

        m_label_level.text = label_level;
        m_progress_slider.value = MonoBehaviourSingleton<Player>.Instance.get_progress_from_xp(Mathf.FloorToInt(xp));
        NGUITools.SetActive(m_widget_reward, !MonoBehaviourSingleton<Player>.Instance.IsAtLevelCap);
        NGUITools.SetActive(m_display_max, MonoBehaviourSingleton<Player>.Instance.IsAtLevelCap);
    }

    IEnumerator change_display_coroutine(int new_value)
    {
        // The target is stored before the early exit, so a second change during a run just
        // retargets the loop that is already running.
        m_display_value_target = new_value;

        if (m_display_updating)
        {
            yield break;
        }
        
        m_display_updating = true;
        m_remaining_impact_time = m_min_impact_time;
        m_remaining_particle_time = m_min_particle_time;

        while (m_display_updating)
        {
            yield return new WaitForFixedUpdate();

            // While paused, the loop keeps waiting without moving the value.
            if (Paused)
            {
                continue;
            }

            //  ensure no infinite loop
            if (DisplayValue == m_display_value_target)
            {
                DisplayValue = m_display_value_target;
            }
            else
            {
                // Each step covers m_frame_delta of the remaining gap, capped at the whole gap.
                // Going from 0 toward 1000 with m_frame_delta 0.1, the counter gains 100, then 90,
                // then 81. A negative gap moves it down the same way.
                var delta = m_display_value_target - DisplayValue;
                m_display_value_counter += 
                    Mathf.Sign(delta) * Mathf.Min(m_frame_delta * Mathf.Abs(delta), Mathf.Abs(delta));

                //  not that big values (currently) will completely freak out NGUI, but it's probably
                //  a good idea to protect against it all the same
                if (m_display_value_counter > FLOAT_CLAMP)
                {
                    // Reassigning folds the counter into the integer base and zeroes it. Setting
                    // m_display_updating back to true keeps the loop running.
                    DisplayValue = DisplayValue;
                    m_display_updating = true;
                }
            }

            set_widgets();
        }

        // After the value settles, the particles and impact tween stay on until both minimum times
        // have run out.
        do
        {
            m_remaining_particle_time -= Time.deltaTime;

            if (m_remaining_particle_time <= 0f)
            {
                NGUITools.SetActive(m_impact_particles, false);
            }

            m_remaining_impact_time -= Time.deltaTime;

            if (m_remaining_impact_time <= 0f && m_impact_tween.enabled)
            {
                m_impact_tween.ResetToBeginning();
                m_impact_tween.enabled = false;            
            }

            yield return new WaitForFixedUpdate();
        }
        while (m_remaining_particle_time > 0f || m_remaining_impact_time > 0f);
    }

    void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
    {
        // Inactive widgets and other resource types are ignored; a widget that was inactive
        // catches up in OnEnable.
        if (!gameObject.activeInHierarchy || m_resource_type != type)
        {
            return;
        }

        update_display(amount, false);

        // Spending shows a downward text flyoff at the text origin and switches off the impact
        // particles.
        if (delta < 0)
        {
            var options = new Choreography.Options
            {
                choreography_origin                 = m_flyoff_text_origin,
                text                                = StringDefinitions.build_string(m_resource_type, delta),
                bezier_options           = { end                             = m_flyoff_text_origin },
            };

            MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffTextDown>(options);
            NGUITools.SetActive(m_impact_particles, false);
        }

        if (!Paused)
        {
            // These sources pause the counter until some caller unpauses it. An existing pause is
            // not stacked further.
            if (source == PlayerResourceSource.LevelUpReward || source == PlayerResourceSource.Login || source == PlayerResourceSource.AdOfferWall || source == PlayerResourceSource.AdVideo)
            {
                pause();
            }
        }
    }

    void on_load_game_state_finished_listener(bool success)
    {
        refresh();
    }

    void OnEnable()
    {
        // Coroutines stop when the object is disabled, so this resets the effects and jumps
        // straight to the current amount. The immediate set also clears m_display_updating, which
        // lets the next change start a fresh coroutine.
        NGUITools.SetActive(m_impact_particles, false);
        m_impact_tween.ResetToBeginning();
        m_impact_tween.enabled = false;
        update_display(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type), true);
    }

    void Awake()
    {
        m_transform = transform;
        m_parent = m_transform.parent;
        m_widgets = GetComponentsInChildren<UIWidget>(true);
        // The subscriptions last from Awake to OnDestroy, so they stay live while the object is
        // only disabled; the activeInHierarchy check in the listener covers that case.
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;
        SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
    }

    void OnDestroy()
    {
        PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
        SaveSystem.on_load_game_state_finished_event -= on_load_game_state_finished_listener;
    }
}
