using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SortingHelper
{
    // Stable sort in place, by SortWeight (ascending) or by DisplayName.
    public static void sort<T>(this IList<T> list, SortType sort_type) where T : ISortable
    {
        List<T> sorted = sort_type == SortType.Weight
            ? list.OrderBy(x => x.SortWeight).ToList()
            : list.OrderBy(x => x.DisplayName, StringComparer.Ordinal).ToList();

        for (int i = 0; i < sorted.Count; i++)
        {
            list[i] = sorted[i];
        }
    }

    // The T components of the object and its children, ordered by their GameObject names.
    public static T[] get_sorted_component_list<T>(this GameObject go, bool include_inactive = false) where T : Component
    {
        return go.GetComponentsInChildren<T>(include_inactive).OrderBy(x => x.gameObject.name, StringComparer.Ordinal).ToArray();
    }

    public static T[] get_sorted_component_list<T>(this Component component, bool include_inactive = false) where T : Component
    {
        return component.gameObject.get_sorted_component_list<T>(include_inactive);
    }
}
