/*
 * Shows one prize line's slots and animates a won prize flying into its slot, optionally followed
 * by a completion sequence. populate looks up the prize line and its current prizes, fills each
 * WidgetPrize slot and launches a flyoff toward the slot holding the won prize. When that flyoff
 * lands, on_flyoff_prize_finished_listener repopulates the slot, plays landing effects and raises
 * a static event. After a completed populate, play_complete_choreography sends clones of each
 * slot's choreography to a destination, waits for the last one, updates the level and raises the
 * finished event; Awake must run before populate because it fills the slot and tween arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetPrizeLine : MonoBehaviour
{
    /// <summary>
    /// Compared with FlyoffDepth.Interactable when the flyoff lands, to decide whether the landing
    /// particle may play while a screen is open.
    /// </summary>
    [SerializeField]
    FlyoffDepth m_flyoff_depth_prize;

    [SerializeField]
    ParticleSystem m_prize_land_particle;

    [SerializeField]
    Transform m_flyoff_destination;

    [SerializeField]
    UILabel m_title;

    [SerializeField]
    UILabel m_level;

    [SerializeField]
    UILabel m_bonus_description;

    [SerializeField]
    UILabel m_complete_label;

    [SerializeField]
    GameObject m_complete_choreography;

    [SerializeField]
    GameObject m_complete_banner;

    /// <summary>
    /// Played forward by a completed populate and reset by any other populate.
    /// </summary>
    [SerializeField]
    UITweener[] m_complete_size_tweens;

    [SerializeField]
    UITweener m_complete_glow_land;

    [SerializeField]
    UITweener m_complete_glow_level;

    [SerializeField]
    UISprite m_max_level;

    /// <summary>
    /// Looked up in populate; the completion coroutine reads its Level and IsMaxed, so populate has
    /// to run first.
    /// </summary>
    PrizeLine m_prize_line;

    /// <summary>
    /// One template per slot, filled in Awake from m_complete_choreography; the coroutine indexes
    /// it by slot index, so it needs at least as many entries as m_widgets_prize.
    /// </summary>
    Choreography[] m_complete_flyoffs;
    UITweener[] m_complete_banner_tweens;
    UITweener[] m_max_level_tweens;

    WidgetPrize[] m_widgets_prize;
    /// <summary>
    /// Slot whose prize matched the loot in a populate call; it keeps its earlier value when no
    /// slot matches.
    /// </summary>
    WidgetPrize m_widget_active;

    /// <summary>
    /// Set by populate and cleared in on_choreography_complete; decides whether landing plays the
    /// banner and sound.
    /// </summary>
    bool m_prize_line_completed;
    /// <summary>
    /// Stops the completion coroutine from running twice at once.
    /// </summary>
    bool m_is_completed_playing;

    public WidgetPrize ActiveSlot { get { return m_widget_active; } }

    /// <summary>
    /// Static, so listeners hear every instance and receive the instance that raised it.
    /// </summary>
    public static event Action<WidgetPrizeLine> on_flyoff_prize_finished_event;
    public static event Action<WidgetPrizeLine> on_prize_line_choreography_finished_event;

    /// <summary>
    /// T picks the flyoff type handed to FlyoffManager.show_flyoff.
    /// </summary>
    virtual public void populate<T>(LootEventData loot_event_data, bool prize_line_completed = false) where T : FlyoffBase
    {
        LootPrize loot_prize = loot_event_data.loot as LootPrize;

        // Loot that is not a LootPrize leaves the widget untouched.
        if (loot_prize == null)
            return;

        // Stopping coroutines cancels any running completion sequence, which is why its flag is
        // cleared too.
        StopAllCoroutines();
        m_is_completed_playing = false;

        m_prize_line_completed = prize_line_completed;

        m_prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(loot_prize.MachineType, loot_prize.PrizeLineType);

        m_bonus_description.text = StringDefinitions.build_description(m_prize_line.BonusType, true);
        m_title.text = m_prize_line.DisplayName;

        List<LootPrize> loot_prize_list = MonoBehaviourSingleton<PrizeManager>.Instance.get_current_prizes(m_prize_line.PrizeLineType, SortType.Weight);

        for (int i = 0; i < m_widgets_prize.Length; i++)
        {
            // Prizes come sorted by weight; slots past the end of the list get null.
            LootPrize current_prize = i < loot_prize_list.Count ? loot_prize_list[i] : null;
            bool is_active_prize = current_prize != null && current_prize.UniqueID == loot_prize.UniqueID;

            // The active slot gets -1 and the others 0 as third argument; the landing listener
            // later repopulates the active slot with 0.
            m_widgets_prize[i].populate(current_prize, prize_line_completed, is_active_prize ? -1 : 0, true);

            if (is_active_prize)
            {
                m_widget_active = m_widgets_prize[i];

                // Only in this case is the active icon's sprite hidden before the flyoff starts.
                if (prize_line_completed && loot_prize.PrizeLineLevel == 1 && loot_prize.PreviousBonusLevelThreshold == 1)
                    m_widget_active.Icon.Sprite.enabled = false;

                // The path ends on the slot icon's transform with end_moves set, so it follows the
                // icon if it moves.
                var bezierOptions = new BezierPath.Options() { start = loot_event_data.screen_position, end = m_widgets_prize[i].Icon.transform, end_moves = true };
                bezierOptions.on_finished_event += on_flyoff_prize_finished_listener;

                var flyoffOptions = new Choreography.Options()
                {
                    sprite_name = m_widgets_prize[i].Icon.Sprite.spriteName,
                    atlas = m_widgets_prize[i].Icon.Sprite.atlas,
                    bezier_options = bezierOptions
                };

                // Only the matching slot gets a flyoff; with no match there is no flyoff and no
                // landing event.
                MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<T>(flyoffOptions);
            }
        }

        if (prize_line_completed)
        {
            UIHelper.play_tweens(m_complete_size_tweens, true, true);

            NGUITools.SetActive(m_max_level, false);
            NGUITools.SetActive(m_complete_label, true);
            // The bonus description stays on only when it has a different parent from the complete
            // label; the coroutine turns it back on.
            NGUITools.SetActive(m_bonus_description, m_complete_label.transform.parent != m_bonus_description.transform.parent);

            // Shows the level before completion, e.g. Level 5 shows "4" until the coroutine writes
            // "5".
            m_level.text = (m_prize_line.Level - 1).ToString();
        }
        else
        {
            NGUITools.SetActive(m_max_level, m_prize_line.IsMaxed);

            UIHelper.reset_tweens(m_complete_size_tweens);

            m_level.text = m_prize_line.Level.ToString();
        }
    }

    public void play_complete_choreography()
    {
        // Meant for after a completed populate; calls while it is already running end at once in
        // the coroutine.
        StartCoroutine(prize_line_complete_coroutine());
    }

    /// <summary>
    /// Rewinds the banner tweens, hides the landing particle and destroys the Choreography objects
    /// found under m_complete_choreography.
    /// </summary>
    public void reset()
    {
        UIHelper.play_tweens(m_complete_banner_tweens, false, false);

        m_prize_land_particle.Stop();
        m_prize_land_particle.gameObject.SetActive(false);

        Choreography[] flyoff_list = SortingHelper.get_sorted_component_list<Choreography>(m_complete_choreography, false);

        foreach (Choreography flyoff in flyoff_list)
            Destroy(flyoff.gameObject);
    }

    /// <summary>
    /// Runs when the flyoff path from populate finishes.
    /// </summary>
    virtual protected void on_flyoff_prize_finished_listener()
    {
        m_widget_active.populate(m_widget_active.Prize, m_prize_line_completed, 0, false);

        // With interactable depth and any screen open, the particle is hidden instead of played at
        // the icon.
        if (m_flyoff_depth_prize == FlyoffDepth.Interactable && MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
        {
            m_prize_land_particle.gameObject.SetActive(false);
        }
        else
        {
            m_prize_land_particle.transform.position = m_widget_active.Icon.Center.position;
            m_prize_land_particle.gameObject.SetActive(true);
            m_prize_land_particle.Play();
        }

        // Banner and sound play only when the line was populated as completed.
        if (m_prize_line_completed)
        {
            UIHelper.play_tweens(m_complete_banner_tweens, true, true);

            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.PrizeLineComplete);
        }

        if (on_flyoff_prize_finished_event != null)
            on_flyoff_prize_finished_event(this);
    }

    /// <summary>
    /// Sends one flyoff per step of each slot's PreviousBonusLevelThreshold to
    /// m_flyoff_destination, then finishes the level display.
    /// </summary>
    IEnumerator prize_line_complete_coroutine()
    {
        if (m_is_completed_playing)
            yield break;

        m_is_completed_playing = true;

        Choreography final_flyoff = null;

        for (int i = 0; i < m_widgets_prize.Length; i++)
        {
            m_widgets_prize[i].play_countdown(0);

            // A threshold of 3 gives three clones of that slot's template, one after another.
            for (int j = 0; j < m_widgets_prize[i].Prize.PreviousBonusLevelThreshold; j++)
            {
                Choreography temp_flyoff = GameHelper.clone<Choreography>(m_complete_flyoffs[i]);

                Choreography.Options flyoff_options = new Choreography.Options()
                {
                    sprite_name = m_widgets_prize[i].Icon.Sprite.spriteName,
                    atlas = m_widgets_prize[i].Icon.Sprite.atlas,
                    bezier_options = { start = m_widgets_prize[i].Icon.Center, end = m_flyoff_destination.transform },
                    destroy_on_finish = true,
                    sub_options = new Choreography.Options[] { new Choreography.Options() { choreography_origin = m_widgets_prize[i].Icon.transform } }
                };

                // Each arriving icon replays the landing glow.
                flyoff_options.bezier_options.on_finished_event += on_complete_icon_bezier_finished_listener;

                temp_flyoff.play(flyoff_options);

                // Remembers the last flyoff of the last slot so the loop below can wait for it.
                if (i == m_widgets_prize.Length - 1 && j == m_widgets_prize[i].Prize.PreviousBonusLevelThreshold - 1)
                    final_flyoff = temp_flyoff;

                // Spacing shrinks with level: interval 0.6 at Level 3 gives 0.2 s; Level 0 or less
                // is treated as 1.
                yield return new WaitForSeconds(m_widgets_prize[i].CountdownInterval / Mathf.Max(1, m_prize_line.Level));
            }
        }

        // destroy_on_finish destroys the flyoff, which makes the Unity reference compare equal to
        // null and ends the wait; if it was never set the wait is skipped.
        while (final_flyoff != null)
            yield return new WaitForFixedUpdate();

        // Replaces the pre-completion level written by populate.
        m_level.text = m_prize_line.Level.ToString();

        m_complete_glow_level.ResetToBeginning();
        m_complete_glow_level.PlayForward();

        // Reverses the visibility set in populate: the complete label hides when it shares a
        // parent with the bonus description.
        NGUITools.SetActive(m_complete_label, m_complete_label.transform.parent != m_bonus_description.transform.parent);
        
        NGUITools.SetActive(m_bonus_description, true);

        if (m_prize_line.IsMaxed)
        {
            NGUITools.SetActive(m_max_level, true);

            UITweener final_tween = UIHelper.play_tweens(m_max_level_tweens, true, true);

            // Finishes only after the last max-level tween's delay plus duration.
            GameHelper.wait_to_call(this, on_choreography_complete, final_tween.duration + final_tween.delay);
        }
        else
        {
            on_choreography_complete();
        }
    }

    void on_choreography_complete()
    {
        // Clearing both flags lets a later populate and landing behave as not completed.
        m_prize_line_completed = false;
        m_is_completed_playing = false;

        if (on_prize_line_choreography_finished_event != null)
            on_prize_line_choreography_finished_event(this);
    }

    void on_complete_icon_bezier_finished_listener()
    {
        m_complete_glow_land.ResetToBeginning();
        m_complete_glow_land.PlayForward();
    }

    void Awake()
    {
        // Slots, templates and tweens are cached once here; later child changes are not picked up.
        m_widgets_prize = SortingHelper.get_sorted_component_list<WidgetPrize>(gameObject, true);
        m_max_level_tweens = m_max_level.GetComponents<UITweener>();
        m_complete_flyoffs = SortingHelper.get_sorted_component_list<Choreography>(m_complete_choreography, true);
        m_complete_banner_tweens = m_complete_banner.GetComponents<UITweener>();
    }
}
