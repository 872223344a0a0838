/*
 * Extension and helper methods for Unity objects. They cover delayed calls, random picks, integer
 * comparisons, creating and cloning objects, parenting, stripping components, moving an object
 * over time, and picking an object at a screen position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class GameHelper
{
    // Calls the action after the delay (at least one frame later), on a coroutine of the behaviour.
    public static void wait_to_call(this MonoBehaviour behaviour, Action action, float delay = 0f, bool ignore_time_scale = true)
    {
        // The coroutine belongs to the behaviour, so the call is lost if the behaviour is
        // destroyed or its GameObject is deactivated before the delay ends.
        behaviour.StartCoroutine(wait_to_call_coroutine(action, delay, ignore_time_scale));
    }

    public static bool chance_check(float chance)
    {
        // A chance of 0 or less never passes and a chance above 1 always passes. For example, 0.25
        // passes about one time in four.
        return Random.value < chance;
    }

    public static T get_random_entry<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
        {
            // A null or empty list gives default(T), which is null for reference types and 0 for
            // ints. This cannot be told apart from a stored entry of that value.
            return default(T);
        }
        // The int overload of Random.Range excludes its maximum, so the index runs from 0 to Count
        // - 1.
        return list[Random.Range(0, list.Count)];
    }

    public static bool is_index_valid<T>(this IList<T> list, int index)
    {
        return list != null && index >= 0 && index < list.Count;
    }

    public static bool compare(int value, int target, CompareType compare_type)
    {
        switch (compare_type)
        {
            case CompareType.Equal: return value == target;
            case CompareType.LessThan: return value < target;
            case CompareType.LessThanEqual: return value <= target;
            case CompareType.GreaterThan: return value > target;
            case CompareType.GreaterThanEqual: return value >= target;
        }
        // Any other compare type gives false. For example, compare(3, 5, LessThan) is true.
        return false;
    }

    // The one object of T: the one loaded already, else a new copy of the prefab.
    public static T instantiate_singleton<T>(GameObject prefab) where T : Component
    {
        // FindObjectOfType returns only active objects, so an inactive instance is ignored and a
        // new copy is made.
        T instance = Object.FindObjectOfType(typeof(T)) as T;
        if (instance != null)
        {
            return instance;
        }

        GameObject go = Object.Instantiate(prefab) as GameObject;
        // Takes the prefab's name instead of Unity's "(Clone)" name.
        go.name = prefab.name;
        // Returns null if the prefab has no T.
        return go.GetComponent<T>();
    }

    // A copy of the object beside it, under the same parent, with the same local transform.
    public static T clone<T>(this T original) where T : Component
    {
        Transform source = original.transform;
        GameObject go = Object.Instantiate(original.gameObject) as GameObject;
        go.name = original.gameObject.name;
        // Setting the parent keeps the world position, so the local values are copied again
        // afterwards to match the original.
        go.transform.parent = source.parent;
        go.transform.localPosition = source.localPosition;
        go.transform.localRotation = source.localRotation;
        go.transform.localScale = source.localScale;
        return go.GetComponent<T>();
    }

    // A new GameObject under the parent holding a T.
    public static T add_child<T>(this Component parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.add_child_to_parent(parent.transform);
        T component = go.GetComponent<T>();
        // GetComponent comes first because some components, such as Transform, already exist on a
        // new GameObject and AddComponent cannot add them again.
        return component != null ? component : go.AddComponent<T>();
    }

    // Parents the child; reset_locals false keeps its local position, rotation and scale.
    public static void add_child_to_parent(this Transform child, Transform parent, bool reset_locals = true)
    {
        // The local values are saved before parenting, because reparenting keeps the world
        // transform and so changes the local values.
        Vector3 position = child.localPosition;
        Quaternion rotation = child.localRotation;
        Vector3 scale = child.localScale;

        child.parent = parent;

        if (reset_locals)
        {
            child.reset_locals();
        }
        else
        {
            child.localPosition = position;
            child.localRotation = rotation;
            child.localScale = scale;
        }
    }

    public static void reset_locals(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void destroy_children(this Transform parent)
    {
        // Destroy takes effect at the end of the frame, so childCount and the indexes stay valid
        // throughout the loop.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    public static void set_enabled(this IEnumerable<Behaviour> behaviours, bool enabled)
    {
        foreach (Behaviour behaviour in behaviours)
        {
            behaviour.enabled = enabled;
        }
    }

    // Removes everything but the transforms, meshes, renderers and animations.
    public static void strip_down_to_visual_only(this GameObject go)
    {
        // Includes inactive children and the root object itself. DestroyImmediate removes each
        // component at once, not at the end of the frame.
        foreach (Component component in go.GetComponentsInChildren<Component>(true))
        {
            if (!(component is Transform || component is MeshFilter || component is Renderer || component is Animation))
            {
                Object.DestroyImmediate(component);
            }
        }
    }

    public static IEnumerator lerp_position_coroutine(Transform transform, Vector3 start, Vector3 end, float duration)
    {
        // Uses scaled time: with a time scale of 0 the move never advances. A duration of 0 or
        // less skips the loop and jumps straight to the end.
        for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            yield return null;
        }
        // The last step stops short of 1, so the position is set to exactly end.
        transform.position = end;
    }

    // The collider hit by a ray from the camera (the main one unless given) through the screen position.
    public static GameObject get_object_from_screen_position(Vector3 screen_position, int layer_mask, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        RaycastHit hit;
        // Returns null when there is no camera or nothing on the masked layers is hit. The ray has
        // no length limit.
        if (camera != null && Physics.Raycast(camera.ScreenPointToRay(screen_position), out hit, Mathf.Infinity, layer_mask))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    private static IEnumerator wait_to_call_coroutine(Action action, float delay, bool ignore_time_scale)
    {
        if (ignore_time_scale)
        {
            float end_time = Time.realtimeSinceStartup + delay;
            // The do-while always waits at least one frame, even with a delay of 0, and counts
            // real time unaffected by the time scale.
            do
            {
                yield return null;
            }
            while (Time.realtimeSinceStartup < end_time);
        }
        else
        {
            // WaitForSeconds counts scaled time, so the wait stretches or stalls with the time
            // scale.
            yield return new WaitForSeconds(delay);
        }
        action();
    }
}
