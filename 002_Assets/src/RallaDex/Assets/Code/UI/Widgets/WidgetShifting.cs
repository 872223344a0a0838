/*
 * Moves a row widget between left, centre and right slots and between rows of a shared grid, using
 * preassigned TweenPosition components. Index sets the row, placing it downward by cellHeight per
 * index; siblings are the other children of the grid's transform. shift_horizontal first claims
 * the lowest free row when the widget has an up tween, and shift_vertical moves a chain of
 * neighbours one row.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetShifting : MonoBehaviour
{
    /// <summary>
    /// The values multiply cellWidth, so Left puts x at -cellWidth and Center at 0.
    /// </summary>
    public enum Position
    {
        Left = -1,
        Center = 0,
        Right = 1,
    }

    [SerializeField]
    UIGrid m_grid;

    [SerializeField]
    Transform m_transform;

    [SerializeField]
    TweenPosition m_tween_horizontal_ctl;
    [SerializeField]
    TweenPosition m_tween_horizontal_ctr;
    [SerializeField]
    TweenPosition m_tween_horizontal_ltc;
    [SerializeField]
    TweenPosition m_tween_horizontal_ltr;
    [SerializeField]
    TweenPosition m_tween_horizontal_rtc;
    [SerializeField]
    TweenPosition m_tween_horizontal_rtl;
    [SerializeField]
    TweenPosition m_tween_vertical_down;
    [SerializeField]
    TweenPosition m_tween_vertical_up;

    List<WidgetShifting> m_siblings;

    /// <summary>
    /// -1 until assigned through Index or assign_available_index.
    /// </summary>
    int m_index = -1;

    /// <summary>
    /// True while the object is active and any assigned tween component is enabled.
    /// </summary>
    public bool IsShifting
    {
        get
        {
            return gameObject.activeSelf &&
                ((m_tween_horizontal_ctl != null && m_tween_horizontal_ctl.enabled) ||
                 (m_tween_horizontal_ctr != null && m_tween_horizontal_ctr.enabled) ||
                 (m_tween_horizontal_ltc != null && m_tween_horizontal_ltc.enabled) ||
                 (m_tween_horizontal_ltr != null && m_tween_horizontal_ltr.enabled) ||
                 (m_tween_horizontal_rtc != null && m_tween_horizontal_rtc.enabled) ||
                 (m_tween_horizontal_rtl != null && m_tween_horizontal_rtl.enabled) ||
                 (m_tween_vertical_down != null && m_tween_vertical_down.enabled) ||
                 (m_tween_vertical_up != null && m_tween_vertical_up.enabled));
        }
    }

    public int Index
    {
        get
        {
            return m_index;
        }
        set
        {
            m_index = value;
            // Index 2 with cellHeight 100 gives y = -200; x is kept.
            m_transform.localPosition = new Vector3(m_transform.localPosition.x, m_grid.cellHeight * m_index * -1, 0);
        }
    }

    public List<WidgetShifting> Siblings
    {
        get
        {
            // Built once and cached; children added later are not included.
            if (m_siblings == null)
            {
                m_siblings = new List<WidgetShifting>();

                foreach (Transform child in m_grid.transform)
                    if (child != m_transform)
                        m_siblings.Add(child.GetComponent<WidgetShifting>());
            }

            return m_siblings;
        }
    }

    public float shift_horizontal(Position start, Position end, float delay = 0)
    {
        float start_y = m_transform.localPosition.y;

        // Only widgets with an up tween take part in row ordering; others keep their current y.
        if (m_tween_vertical_up != null)
        {
            assign_available_index();
            
            start_y = Index * m_grid.cellHeight * -1;
        }

        TweenPosition tween = null;

        // Any start other than Center or Left counts as Right, and equal start and end are not
        // special: Center to Center uses the centre-to-right tween.
        if (start == Position.Center)
            tween = end == Position.Left ? m_tween_horizontal_ctl : m_tween_horizontal_ctr;
        else if (start == Position.Left)
            tween = end == Position.Center ? m_tween_horizontal_ltc : m_tween_horizontal_ltr;
        else
            tween = end == Position.Center ? m_tween_horizontal_rtc : m_tween_horizontal_rtl;

        // The object is activated even when no tween is assigned, in which case 0 is returned.
        NGUITools.SetActive(gameObject, true);

        if (tween == null)
            return 0;

        tween.delay = delay;
        // Left to Center with cellWidth 300 runs x from -300 to 0 on the same row.
        tween.from = new Vector3(m_grid.cellWidth * (int)start, start_y, 0);
        tween.to = new Vector3(m_grid.cellWidth * (int)end, start_y, 0);

        tween.ResetToBeginning();
        tween.PlayForward();

        // Total time, so callers can wait or chain shifts.
        return tween.duration + tween.delay;
    }

    /// <summary>
    /// below looks for Index + 1, otherwise Index - 1.
    /// </summary>
    public WidgetShifting get_sibling(bool below)
    {
        foreach (WidgetShifting sibling in Siblings)
            if (sibling.Index == m_index + (below ? 1 : -1))
                return sibling;

        return null;
    }

    public void shift_vertical(bool up)
    {
        // up makes get_sibling look below, so the widgets under this one shift first, starting
        // from the bottom of the chain.
        var next_sibling = get_sibling(up);

        if (next_sibling != null)
            next_sibling.shift_vertical(up);        

        // Row 0 never moves; with rows 0, 1, 2 shifted up from row 0, row 2 moves to 1, then row 1
        // moves to 0.
        if (m_index == 0)
            return;

        m_index += up ? -1 : 1;

        TweenPosition tween = up ? m_tween_vertical_up : m_tween_vertical_down;

        // Starts from the current position, so an interrupted tween continues from where it
        // stopped.
        tween.from = new Vector3(m_transform.localPosition.x, m_transform.localPosition.y, 0);
        tween.to = new Vector3(m_transform.localPosition.x, m_index * m_grid.cellHeight * -1, 0);

        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>
    /// Sorts the cached sibling list in place by Index, then steps past each active sibling's row:
    /// active rows 0, 1, 3 give 2.
    /// </summary>
    void assign_available_index()
    {
        m_index = 0;

        Siblings.Sort((WidgetShifting x, WidgetShifting y) =>
        {
            return x.Index.CompareTo(y.Index);
        });

        foreach (var item in Siblings)
            if (item.gameObject.activeSelf && m_index == item.Index)
                m_index++;
    }

    /// <summary>
    /// Negative rows are never free, and a row counts as taken by any sibling, active or not.
    /// </summary>
    bool is_index_available(int index)
    {
        if (index < 0)
            return false;

        foreach (WidgetShifting sibling in m_siblings)
            if (sibling.Index == index)
                return false;

        return true;
    }

    /// <summary>
    /// Orders higher y first and breaks ties by object name.
    /// </summary>
    int sort_function(Transform x, Transform y)
    {
        int comparison = y.localPosition.y.CompareTo(x.localPosition.y);

        if (comparison == 0)
            return x.gameObject.name.CompareTo(y.gameObject.name);

        return comparison;
    }
}
