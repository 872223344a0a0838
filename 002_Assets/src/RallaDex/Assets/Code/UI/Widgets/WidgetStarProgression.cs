/*
 * Drives the star for one level so that stars fill in one after another across all instances. The
 * static s_animation_index and s_animation_delay are shared by every star, and
 * reset_animation_index restarts a sequence. Each refresh of a reached star that has not yet
 * animated schedules its motion animation after the current delay and then lengthens the delay for
 * the next star. When the clip ends, the star toggles to its filled, empty or glow state and
 * raises the shared index. Later refreshes of that star then skip the animation. Setting Level
 * resets the visuals and raises on_level_assigned_event.
 */
using System;
using UnityEngine;

public class WidgetStarProgression : MonoBehaviour
{
    const float STAR_DELAY = 0.2f;

    [SerializeField]
    AnimationClip m_clip_motion;

    [SerializeField]
    Animation m_animation;

    [SerializeField]
    UISprite m_motion;

    [SerializeField]
    UISprite m_glow;

    [SerializeField]
    UISprite m_filled;

    [SerializeField]
    UISprite m_empty;

    /// <summary>
    /// Highest level whose star has finished animating; stars at or below it toggle immediately
    /// without animating.
    /// </summary>
    public static int s_animation_index = 0;

    UITweener[] m_tweens;

    int m_level;

    /// <summary>
    /// Seconds until the next scheduled star plays; starts at 1 and grows with each scheduled star.
    /// </summary>
    public static float s_animation_delay = 1;

    public int Level
    {
        get { return m_level; }
        set
        {
            m_level = value;

            reset();

            if (on_level_assigned_event != null)
                on_level_assigned_event(this);
        }
    }

    public static void reset_animation_index()
    {
        s_animation_index = 0;
        s_animation_delay = 1;
    }

    public static event Action<WidgetStarProgression> on_toggle_complete_event;
    public static event Action<WidgetStarProgression> on_level_assigned_event;

    public void refresh()
    {
        reset();

        if (!gameObject.activeSelf)
            return;

        // Stars above the player's level keep the empty state that reset just applied.
        if (Level > MonoBehaviourSingleton<Player>.Instance.Level)
            return;

        if (Level <= s_animation_index)
        {
            toggle_sprites();
            return;
        }

        if (Level <= MonoBehaviourSingleton<Player>.Instance.Level)
        {
            GameHelper.wait_to_call(this, play_animation, s_animation_delay);

            // The step shrinks as the player nears the last machine's unlock level: with r =
            // player level / that level, step = Lerp(0.2, 0.02, r²); r = 0.5 gives 0.2 - 0.18 ×
            // 0.25 = 0.155 s, and Lerp clamps r above 1 to 0.02.
            float level_ratio = (float)MonoBehaviourSingleton<Player>.Instance.Level / (float)MonoBehaviourSingleton<MachineManager>.Instance.Machines[MonoBehaviourSingleton<MachineManager>.Instance.Machines.Count - 1].UnlockLevel;

            s_animation_delay += Mathf.Lerp(STAR_DELAY, 0.02f, level_ratio * level_ratio);
        }
    }

    void play_animation()
    {
        NGUITools.SetActive(m_motion, true);

        m_animation.Play(m_clip_motion.name);

        GameHelper.wait_to_call(this, on_animation_motion_complete, m_clip_motion.length);
    }

    void reset()
    {
        // Cancels this behaviour's running coroutines before the visuals are restored to empty.
        StopAllCoroutines();

        if (m_tweens == null)
            m_tweens = GetComponentsInChildren<UITweener>(true);

        // The star for level 1 or below is deactivated, and refresh then returns early for it.
        NGUITools.SetActive(gameObject, (Level > 1));
        NGUITools.SetActive(m_motion, false);
        NGUITools.SetActive(m_empty, true);
        NGUITools.SetActive(m_filled, false);
        NGUITools.SetActive(m_glow, false);

        UIHelper.reset_tweens(m_tweens);

        Array.ForEach(m_tweens, x => GameHelper.reset_locals(x.transform));
    }

    void on_animation_motion_complete()
    {
        toggle_sprites();
        // Max keeps the shared index from moving backwards if stars finish out of order.
        s_animation_index = Mathf.Max(Level, s_animation_index);
    }

    void toggle_sprites()
    {
        NGUITools.SetActive(m_motion, false);
        NGUITools.SetActive(m_empty, (Level > MonoBehaviourSingleton<Player>.Instance.Level));
        NGUITools.SetActive(m_filled, (Level <= MonoBehaviourSingleton<Player>.Instance.Level));
        // Only the star equal to the player's level glows and plays its tweens.
        NGUITools.SetActive(m_glow, Level == MonoBehaviourSingleton<Player>.Instance.Level);

        if (Level == MonoBehaviourSingleton<Player>.Instance.Level)
            UIHelper.play_tweens(m_tweens);

        if (on_toggle_complete_event != null)
            on_toggle_complete_event(this);
    }
}
