/*
 * Shows one collectable prize in a slot: its icon, name, rarity, a count against the bonus-level
 * threshold, and a completion checkmark. populate fills everything from a LootPrize. With
 * pending_countdown it first shows the count raised by the previous threshold, so play_countdown
 * can tick it down to the real count. A sold-prizes event refreshes the count and whether the icon
 * is revealed.
 */
using UnityEngine;
using System.Collections;

public class WidgetPrize : MonoBehaviour
{
    [SerializeField] WidgetIcon2D m_icon;
    [SerializeField] WidgetComplete m_complete;
    [SerializeField] WidgetRarity m_rarity;
    [SerializeField] UILabel m_name_label;
    [SerializeField] UILabel m_count_label;
    [SerializeField] float m_countdown_interval;

    int m_display_count;
    int m_display_threshold;
    bool m_pending_countdown;

    public LootPrize Prize { get; private set; }
    public float CountdownInterval { get { return m_countdown_interval; } }
    public WidgetIcon2D Icon { get { return m_icon; } }
    
    /// <summary>
    /// A null prize hides the whole slot. count_delta is added to the prize count in every check.
    /// </summary>
    public void populate(LootPrize prize, bool pending_countdown = false, int count_delta = 0, bool instant_checkmark = true)
    {
        Prize = prize;

        if (Prize == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(gameObject, true);

        if (m_name_label != null)
        {
            m_name_label.text = Prize.DisplayName;
        }

        if (m_icon != null)
        {
            m_icon.change_sprite(Prize);
            // The icon stays hidden until the prize line has a level or the adjusted count is
            // above zero.
            m_icon.Sprite.enabled = (Prize.PrizeLineLevel > 0 || (Prize.PrizeCount + count_delta) > 0);
        }

        if (m_rarity != null)
        {
            m_rarity.set_rarity(Prize.Rarity);
        }

        if (m_count_label != null)
        {
            NGUITools.SetActive(m_count_label, true);

            m_pending_countdown = pending_countdown;
            // With a pending countdown, PrizeCount 3 and a previous threshold of 10, the label
            // starts at 13/10.
            m_display_count = Prize.PrizeCount + (m_pending_countdown ? Prize.PreviousBonusLevelThreshold : 0) + count_delta;
            m_display_threshold = (m_pending_countdown ? Prize.PreviousBonusLevelThreshold : Prize.CurrentBonusLevelThreshold);

            set_count_label();
        }

        if (m_complete != null)
        {
            NGUITools.SetActive(m_complete, false);

            // The checkmark shows only without a pending countdown and once the adjusted count
            // reaches the current threshold. It plays instantly if asked or if the count already
            // exceeds the threshold, and the count label is then hidden.
            if (!m_pending_countdown && ((Prize.PrizeCount + count_delta) >= Prize.CurrentBonusLevelThreshold))
            {
                m_complete.play(instant_checkmark || (Prize.PrizeCount > Prize.CurrentBonusLevelThreshold));
                NGUITools.SetActive(m_count_label, false);
            }
        }
    }

    /// <summary>
    /// Calls to this are compiled out unless UNITY_EDITOR or DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_unveil()
    {
        if (Prize != null)
        {
            m_icon.Sprite.enabled = true;
        }
    }

    public void on_header_click()
    {
        if (Prize != null && m_icon.Sprite.enabled)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.play_prize_sound(Prize.UniqueID);
        }
    }

    public void on_slot_click()
    {
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPrizeInfo>().show(Prize);
    }

    public void play_countdown(float delay = 0f)
    {
        StartCoroutine(countdown_coroutine(delay));
    }
    
    void set_count_label(int count, int threshold)
    {
        m_display_count = count;
        m_display_threshold = threshold;

        set_count_label();
    }

    void set_count_label()
    {
        m_count_label.text = m_display_count.ToString();

        // The /threshold suffix is dropped once the prize line is maxed, except during a
        // countdown.
        if (m_pending_countdown || !MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(Prize.MachineType, Prize.PrizeLineType).IsMaxed)
        {
            m_count_label.text += "/" + m_display_threshold.ToString();
        }
    }

    IEnumerator countdown_coroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Higher prize-line levels tick faster: a 0.5 s interval at level 4 becomes 0.125 s, and
        // levels below 1 use the full interval.
        var interval = m_countdown_interval / Mathf.Max(1f, MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(Prize.MachineType, Prize.PrizeLineType).Level);

        // Continuing the example, labels 13/10 down to 4/10 are shown, then the final call shows 3
        // against the current threshold.
        while (m_display_count > Prize.PrizeCount)
        {
            set_count_label();
            --m_display_count;

            yield return new WaitForSeconds(interval);
        }
        
        m_pending_countdown = false;
        set_count_label(Prize.PrizeCount, Prize.CurrentBonusLevelThreshold);
    }

    void on_prizes_sold_listener(LootPrize prize, int count)
    {
        if (prize == Prize)
        {
            if (m_count_label != null)
            {
                set_count_label(Prize.PrizeCount, Prize.CurrentBonusLevelThreshold);
            }
            m_icon.Sprite.enabled = (Prize.PrizeLineLevel > 0 || Prize.PrizeCount > 0);
        }
    }

    void Awake()
    {
        LootPrize.on_prizes_sold_event += on_prizes_sold_listener;
    }

    void OnDestroy()
    {
        LootPrize.on_prizes_sold_event -= on_prizes_sold_listener;
    }
}
