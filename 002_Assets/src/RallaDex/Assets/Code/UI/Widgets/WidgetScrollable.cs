/*
 * Base for scroll-view items exposing data, population and refresh.
 */
using UnityEngine;

public abstract class WidgetScrollable : MonoBehaviour
{
    public abstract IScrollViewData Data { get; }

    public abstract void populate(object data);

    public abstract void refresh();
}
