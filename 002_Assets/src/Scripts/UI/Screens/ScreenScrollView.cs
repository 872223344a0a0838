using System;
using UnityEngine;

public abstract class ScreenScrollView : ScreenBase
{
    /// <summary>
    /// The delay at which the list is to be centered on one of its items.
    /// </summary>
    private const float CENTER_ON_CHILD_DELAY = 0.05f;

    /// <summary>
    /// The amount which is still counted as dead zone, thus stopping the list from centering further.
    /// </summary>
    private const float DEAD_ZONE = 2f;

    /// <summary>
    /// The scroll view component.
    /// </summary>
    [SerializeField]
    protected UIScrollView m_scroll_view;

    /// <summary>
    /// The power for the spring "drag" effect. 
    /// </summary>
    [SerializeField]
    protected float m_spring_power;

    /// <summary>
    /// Data assigned to widgets of this scroll view.
    /// </summary>
    protected IScrollViewData[] m_data;

    /// <summary>
    /// Scroll view widgets.
    /// </summary>
    protected WidgetScrollable[] m_widgets;

    /// <summary>
    /// Scroll view widget transforms.
    /// </summary>
    protected Transform[] m_widget_transforms;

    /// <summary>
    /// The UI panel component of the scroll view.
    /// </summary>
    protected UIPanel m_panel;

    /// <summary>
    /// The UI grid of the scroll view.
    /// </summary>
    protected UIGrid m_widget_grid;

    /// <summary>
    /// The center on child component of the scroll view.
    /// </summary>
    protected UICenterOnChild m_center_on_child;

    /// <summary>
    /// The closest widget to the center of this scroll view.
    /// </summary>
    protected WidgetScrollable m_closest_widget;

    /// <summary>
    /// The transform of the widget grid.
    /// </summary>
    protected Transform m_widget_grid_transform;

    /// <summary>
    /// The transform of the scroll view.
    /// </summary>
    private Transform m_scroll_view_transform;

    /// <summary>
    /// Data to snap the panel to.
    /// </summary>
    private IScrollViewData m_snap_target;

    /// <summary>
    /// The panel spring component.
    /// </summary>
    private SpringPanel m_spring_panel;

    /// <summary>
    /// The scroll view's local position, updated once in update.
    /// </summary>
    private Vector3 m_last_position = MathHelper.VECTOR3_ZERO;

    /// <summary>
    /// The panel's default clip offset.
    /// </summary>
    private Vector2 m_default_clip_offset = MathHelper.VECTOR2_ZERO;

    /// <summary>
    /// The limit at which widgets will be shifted.
    /// </summary>
    private float m_limit;

    /// <summary>
    /// The right limit for over scrolling.
    /// </summary>
    private float m_limit_right;

    /// <summary>
    /// The number of data belonging to this scroll view.
    /// </summary>
    private int m_num_data;

    /// <summary>
    /// The number of widgets belonging to this scroll view.
    /// </summary>
    private int m_num_widgets;

    /// <summary>
    /// The current scroll index.
    /// </summary>
    private int m_scroll_index;

    /// <summary>
    /// The direction into which the panel shall to be scanned for the closest widget.
    /// </summary>
    private int m_scan_direction;

    /// <summary>
    /// Whether the spring drag is active.
    /// </summary>
    private bool m_spring_active;

    /// <summary>
    /// Refresh this instance. Can be used to update the content of screens.
    /// </summary>
    public override void refresh()
    {
        for (int i = 0; i < m_num_widgets; i++)
        {
            // refresh all widgets
            m_widgets[i].refresh();
        }
    }

    /// <summary>
    /// Show handling will be done here.
    /// The standard implementation refreshes the screen.
    /// </summary>
    protected override void on_show_start()
    {
        base.on_show_start();
        refresh();
    }

    /// <summary>
    /// Dismisses the screen.
    /// </summary>
    /// <returns><c>true</c>If the screen was successfully dismissed.</returns>
    public override bool navigate_backwards()
    {
        // Settles any over-scroll synchronously before the screen is dismissed. The loop ends only
        // once the spring step falls within DEAD_ZONE or springing no longer applies.
        do
        {
            spring_to_limits();
        }
        while (m_spring_active);

        if (m_spring_panel == null)
        {
            m_spring_panel = m_scroll_view.GetComponent<SpringPanel>();
        }

        if (m_spring_panel != null && m_spring_panel.enabled)
        {
            m_spring_panel.AdvanceTowardsPosition(1f);
        }

        // Realigns the clip with the final transform position after the SpringPanel has been
        // forced to its end.
        m_panel.clipOffset = -m_scroll_view_transform.localPosition;
        return base.navigate_backwards();
    }

    #region VIRTUAL METHODS

    /// <summary>
    /// Toggle Input.
    /// </summary>
    /// <param name="available">If set to <c>true</c> available.</param>
    protected override void toggle_additional_input(bool available)
    {
        m_scroll_view.enabled = available;
    }

    /// <summary>
    /// Set the specified closest widget.
    /// </summary>
    protected virtual void set_closest_widget(Transform slot_transform)
    {
        // Overrides should call this base method, or snapping stops advancing.
        m_closest_widget = slot_transform.GetComponent<WidgetScrollable>();

        if (m_snap_target != null)
        {
            snap_to_target();
        }
    }

    /// <summary>
    /// Setup the scroll view data.
    /// </summary>
    protected virtual void setup_data()
    {}

    /// <summary>
    /// Setup widgets.
    /// </summary>
    protected void setup_widgets()
    {
        // enable all widgets
        NGUITools.SetActive(m_widgets, true);

        // reset the view
        GameHelper.reset_locals(m_scroll_view_transform);
        m_panel.clipOffset = m_default_clip_offset;
        m_widget_grid.Reposition();

        // cache everything
        m_limit = 0f;
        m_scroll_index = 0;
        // A null data array is treated as empty.
        m_num_data = m_data != null ? m_data.Length : 0;
        m_num_widgets = m_widgets.Length;
        m_widget_transforms = new Transform[m_num_widgets];

        // sort by name
        Array.Sort(m_widgets, (WidgetScrollable x, WidgetScrollable y) =>
                        {
                            return x.name.CompareTo(y.name);
                        });

        // set positions and populate widgets
        for (int i = 0; i < m_num_widgets; i++)
        {
            // Widgets without a matching data item are populated with null.
            m_widgets[i].populate(i < m_num_data ? m_data[i] : null);
            m_widget_transforms[i] = m_widgets[i].transform;
        }

        // calculate limits
        m_limit_right = (m_num_data - m_panel.width / m_widget_grid.cellWidth) * -m_widget_grid.cellWidth;
        m_last_position = m_scroll_view_transform.localPosition;
    }

    /// <summary>
    /// Setup display.
    /// </summary>
    protected virtual void setup_display()
    {}

    /// <summary>
    /// Gets the widget with the specified data.
    /// </summary>
    /// <returns>The widget.</returns>
    protected WidgetScrollable get_widget(IScrollViewData data)
    {
        // Returns null when no widget currently shows this data, because only the visible window
        // of data is populated.
        return Array.Find(m_widgets, (x) => { return x.Data == data; });
    }

    /// <summary>
    /// Gets the widget by the data index.
    /// </summary>
    /// <returns>The widget.</returns>
    protected WidgetScrollable get_widget(int data_index)
    {
        return get_widget(m_data[data_index]);
    }

    #endregion

    #region MONOBEHAVIOUR METHODS

    /// <summary>
    /// Updates every frame.
    /// </summary>
    protected virtual void Update()
    {
        // if the scroll view has moved, check for necessary widget shifts
        if (m_scroll_view_transform == null
            || MathHelper.approximately(m_scroll_view_transform.localPosition, m_last_position) && !m_spring_active)
        {
            return;
        }

        float scroll_view_pos_x = m_scroll_view_transform.localPosition.x;

        // At most one shift happens per frame. Each threshold sits half a cell past the point
        // m_limit - width / 2, which keeps the view from shifting back and forth around a single
        // position.
        if (scroll_view_pos_x < m_limit - (m_panel.width * 0.5f) - (m_widget_grid.cellWidth * 0.5f)
            && m_scroll_index + m_num_widgets < m_num_data)
        {
            shift_widgets(true);
        }
        else if (scroll_view_pos_x > m_limit - (m_panel.width * 0.5f) + (m_widget_grid.cellWidth * 0.5f)
                 && m_scroll_index > 0)
        {
            shift_widgets(false);
        }

        spring_to_limits();
        m_last_position = m_scroll_view_transform.localPosition;
        calculate_closest_widget();
    }

    #endregion

    /// <summary>
    /// Snaps the panel to the specified data.
    /// </summary>
    /// <param name="data">Data.</param>
    protected void snap_to_data(IScrollViewData data)
    {
        if (Array.IndexOf(m_data, data) < 0)
        {
            return;
        }

        // stop spring panel if active
        if (m_spring_panel == null)
        {
            m_spring_panel = m_scroll_view.GetComponent<SpringPanel>();
        }

        if (m_spring_panel != null && m_spring_panel.enabled)
        {
            // Jumps to the active spring's destination so the snap starts from a resting position.
            m_scroll_view_transform.localPosition = m_spring_panel.target;
            m_spring_panel.AdvanceTowardsPosition(1f);
        }

        m_panel.clipOffset = -m_scroll_view_transform.localPosition;
        // Cleared before searching for the closest widget, so set_closest_widget does not resume a
        // previous snap.
        m_snap_target = null;
        calculate_closest_widget();

        // scroll to snap target step-by-step
        if (m_closest_widget.Data != m_snap_target)
        {
            // Steps start toward the lower data indices. snap_to_target reverses direction at
            // either end of the data.
            m_scan_direction = 1;
            m_snap_target = data;
            snap_to_target();
        }
    }

    /// <summary>
    /// Snaps to target.
    /// </summary>
    protected void snap_to_target()
    {
        // Arriving clears the target, which also lets spring_to_limits act again.
        if (m_closest_widget.Data == m_snap_target)
        {
            // we have arrived at the target
            m_snap_target = null;
            return;
        }

        // scroll closest widget data index
        int closest_widget_index = Array.IndexOf(m_data, m_closest_widget.Data);

        if (closest_widget_index == 0)
        {
            m_scan_direction = -1;
        }
        else if (closest_widget_index == m_data.Length - 1)
        {
            m_scan_direction = 1;
        }

        // step in direction of m_scan_direction
        float center_on_distance = m_widget_grid.cellWidth * m_scan_direction;
        m_scroll_view_transform.localPosition += new Vector3(center_on_distance, 0f, 0f);
        m_panel.clipOffset -= new Vector2(center_on_distance, 0f);
        // Update recomputes the closest widget, and set_closest_widget calls snap_to_target again.
        // The snap therefore recurses one cell per call until the target's widget is closest.
        Update();
    }

    /// <summary>
    /// Springs to limits.
    /// </summary>
    private void spring_to_limits()
    {
        float scroll_view_pos_x = m_scroll_view_transform.localPosition.x;

        // Springs back only when momentum dragging is used, the user has let go and no snap is
        // running, so it never fights the drag or the stepwise snap.
        if (m_scroll_view.dragEffect == UIScrollView.DragEffect.Momentum
            && !m_scroll_view.isDragging
            && m_snap_target == null)
        {
            float spring_velocity = 0f;

            // A positive x means the view is scrolled past the first item; the spring pulls it
            // back toward 0.
            if (scroll_view_pos_x > 0f)
            {
                spring_velocity = -scroll_view_pos_x * m_spring_power;
            }
            else if (Mathf.Sign(m_limit_right) == Mathf.Sign(scroll_view_pos_x)
                     && Mathf.Abs(scroll_view_pos_x) > Mathf.Abs(m_limit_right))
            {
                spring_velocity = (m_limit_right - scroll_view_pos_x) * m_spring_power;
            }

            // Each frame the view moves by the full spring_velocity, which is proportional to the
            // overshoot. Once that step is no larger than DEAD_ZONE, the spring stops and the
            // remaining offset stays.
            if (Mathf.Abs(spring_velocity) > DEAD_ZONE)
            {
                m_spring_active = true;
                m_scroll_view_transform.localPosition += new Vector3(spring_velocity, 0f, 0f);
                // The clip offset moves opposite to the transform, so their sum stays constant and
                // the visible area tracks the content.
                m_panel.clipOffset -= new Vector2(spring_velocity, 0f);
            }
            else
            {
                m_spring_active = false;
            }
        }
        else
        {
            m_spring_active = false;
        }
    }

    /// <summary>
    /// Shift panel's widgets to create circular scrolling.
    /// </summary>
    /// <param name="down">If set to <c>true</c> move down, else move up.</param>
    private void shift_widgets(bool down)
    {
        // Advancing by one data item means the edge widget leaving the view is recycled to the
        // opposite end. Example: with 5 widgets and 20 data, scrolling down from index 0 sets the
        // index to 1, moves widget 0 five cells forward and fills it with data[1 + 4] = data[5].
        int dir = down ? 1 : -1;
        m_scroll_index += dir;

        WidgetScrollable replaced_widget = m_widgets[down ? 0 : m_num_widgets - 1];
        Transform replaced_widget_transform = m_widget_transforms[down ? 0 : m_num_widgets - 1];

        // m_limit follows the recycled window one cell at a time, so Update's shift thresholds
        // move with the content.
        m_limit -= m_widget_grid.cellWidth * dir;
        replaced_widget_transform.localPosition += new Vector3(m_widget_grid.cellWidth * m_num_widgets, 0f, 0f) * dir;
        replaced_widget.populate(m_data[m_scroll_index + (down ? m_num_widgets - 1 : 0)]);

        // Moves every other entry one slot toward the vacated end, so the arrays stay in on-screen
        // order with the recycled widget placed at the far end.
        for (int i = down ? 0 : m_num_widgets - 1; down ? (i < m_num_widgets - 1) : (i > 0); i += dir)
        {
            m_widgets[i] = m_widgets[i + dir];
            m_widget_transforms[i] = m_widgets[i + dir].transform;
        }

        m_widgets[down ? m_num_widgets - 1 : 0] = replaced_widget;
        m_widget_transforms[down ? m_num_widgets - 1 : 0] = replaced_widget_transform;
    }

    /// <summary>
    /// Calculates the closest widget to the center of this scroll view.
    /// </summary>
    private void calculate_closest_widget()
    {
        Vector3[] panel_corners = m_panel.worldCorners;
        // worldCorners[0] and [2] are opposite corners, so their midpoint is the panel centre.
        // Squared distance is enough for comparing distances.
        Vector3 scroll_view_center = (panel_corners[2] + panel_corners[0]) * 0.5f;
        float closest_distance = float.MaxValue;
        Transform closest_widget_transform = null;
        int num_widgets = m_widget_grid_transform.childCount;

        for (int i = 0; i < num_widgets; i++)
        {
            Transform widget = m_widget_grid_transform.GetChild(i);

            // Inactive children cannot be the closest widget.
            if (!widget.gameObject.activeSelf)
            {
                continue;
            }

            float distance_center = Vector3.SqrMagnitude(widget.position - scroll_view_center);

            if (distance_center < closest_distance)
            {
                closest_distance = distance_center;
                closest_widget_transform = widget;
            }
        }

        if (closest_widget_transform != null)
        {
            set_closest_widget(closest_widget_transform);
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_scroll_view_transform = m_scroll_view.transform;
        // setup_data runs before setup_widgets, which reads m_data.
        setup_data();
        m_panel = m_scroll_view.GetComponent <UIPanel>();
        // Captured before any scrolling so that setup_widgets can restore the initial clip.
        m_default_clip_offset = m_panel.clipOffset;
        m_widget_grid = m_scroll_view.GetComponentInChildren<UIGrid>();
        m_widget_grid_transform = m_widget_grid.transform;
        m_widgets = SortingHelper.get_sorted_component_list<WidgetScrollable>(m_scroll_view, true);
        m_center_on_child = m_scroll_view.GetComponentInChildren<UICenterOnChild>();
        setup_widgets();
        setup_display();
    }
}
