/*
 * Static helpers and extension methods for NGUI views. They start, reset and time tween arrays,
 * play animations and particle systems and report how long to wait for them. They also convert
 * bounds to UI units, rotate objects, attach a prefab under a cleared parent, mirror curves and
 * run a coroutine that counts a label toward a target. Every array helper skips null elements. The
 * tween helpers pick the tween with the largest delay plus duration as the one that ends last.
 */
using UnityEngine;
using System;

public static class UIHelper
{
    public static UITweener play_tweens(UITweener[] tweens, bool forward = true, bool reset = true)
    {
        if (tweens == null || tweens.Length == 0)
            return null;

        // The first element seeds the running maximum, and each tween whose delay plus duration
        // exceeds it replaces it. For example, tweens (delay 0.2, duration 0.5) and (0, 1.0)
        // return the second, since 1.0 > 0.7.
        UITweener longest = tweens[0];
        foreach (var tween in tweens)
        {
            if (tween == null)
                continue;

            // Only forward play rewinds first, so reverse play starts without a rewind.
            if (reset && forward)
                tween.ResetToBeginning();

            if (forward)
                tween.PlayForward();
            else
                tween.PlayReverse();

            if (tween.delay + tween.duration > longest.delay + longest.duration)
                longest = tween;
        }
        return longest;
    }

    /// <summary>
    /// Returns the time until every tween in the array has finished when they start together, e.g.
    /// 1.0 for the pair above. It returns 0 for a null or empty array.
    /// </summary>
    public static float get_tween_duration(this UITweener[] tweens)
    {
        if (tweens == null || tweens.Length == 0)
        {
            return 0f;
        }

        UITweener longest = tweens[0];
        foreach (var tween in tweens)
        {
            if (tween == null)
                continue;

            if (tween.delay + tween.duration > longest.delay + longest.duration)
                longest = tween;
        }

        return longest.delay + longest.duration;
    }

    public static void reset_tweens(UITweener[] tweens)
    {
        if (tweens == null)
            return;

        foreach (var tween in tweens)
        {
            if (tween == null)
                continue;

            tween.ResetToBeginning();
            tween.enabled = false; // Sloppy programming but we have to disable after resetting to beginning
        }
    }

    /// <summary>
    /// A tween counts as playing while its component is enabled. After reset_tweens disables them,
    /// the same array reports false.
    /// </summary>
    public static bool is_any_tween_playing(UITweener[] tweens)
    {
        if (tweens == null)
            return false;

        foreach (var tween in tweens)
        {
            if (tween == null)
                continue;

            if (tween.enabled)
                return true;
        }
        return false;
    }

    /// <returns>time to wait until the animations are finished</returns>
    public static float play_animations(Animation[] animations)
    {
        if (animations == null || animations.Length == 0)
            return 0f;

        float max_length = 0f;

        foreach (var animation in animations)
        {
            if (animation == null)
                continue;

            NGUITools.SetActive(animation, true);
            animation.enabled = true;
            animation.Play();
            // The wait time is the longest clip length among the played animations, so every
            // animation passed in needs a clip.
            max_length = Mathf.Max(max_length, animation.clip.length);
        }
        return max_length;
    }

    /// <summary>
    /// Rewind, Play and Sample apply the first frame's pose to the object. Stop then halts playback
    /// so the object stays posed at the start.
    /// </summary>
    public static void reset(this Animation animation)
    {
        animation.Rewind();
        animation.Play();
        animation.Sample();
        animation.Stop();
    }

    /// <returns>time to wait until the particle systems are finished</returns>
    public static float play_particles(this ParticleSystem[] particle_systems)
    {
        float max_length = 0f;
        foreach (var system in particle_systems)
        {
            if (system == null)
                continue;

            // Only systems on objects active in the hierarchy restart from time 0 and count toward
            // the wait. The wait is the largest start lifetime plus start delay, e.g. lifetime 2
            // with delay 0.5 gives 2.5.
            if (system.gameObject.activeInHierarchy)
            {
                system.time = 0f;
                system.Play();
                max_length = Mathf.Max(max_length, system.startLifetime + system.startDelay);
            }
        }
        return max_length;
    }

    public static void stop_particles(ParticleSystem[] particle_systems, bool clear = true)
    {
        foreach (var system in particle_systems)
        {
            if (system == null)
                continue;

            system.Stop();
            if (clear)
                system.Clear();
        }
    }
    
    public static Vector2 ui_size(this Bounds bounds, int layer)
    {
        // The interface layer is measured with the NGUI camera and every other layer with the game
        // camera.
        Camera camera = layer == LayerDefinitions.Interface ? UICamera.mainCamera : Main.Camera;

        var screen_start = camera.WorldToScreenPoint(bounds.min);
        var screen_end = camera.WorldToScreenPoint(bounds.max);

        Vector2 size = screen_end - screen_start;
        // Scales screen pixels to the first UIRoot's virtual height. For example, 100 pixels on a
        // 1920-pixel-high screen with manual height 960 becomes 50 UI units.
        size *= (float)(UIRoot.list[0]).manualHeight / (float)Screen.height;
        return size;
    }

    /// <summary>
    /// Returns the offset from the sprite's pivot to its centre in local units. A bottom-left pivot
    /// (0,0) on a 200x100 sprite gives (100,50), and a centred pivot gives (0,0).
    /// </summary>
    public static Vector2 local_center(this UISprite sprite)
    {
        Vector2 offset = sprite.pivotOffset;
        return new Vector2((0.5f - offset.x) * sprite.width, (0.5f - offset.y) * sprite.height);
    }

    public static TweenRotation begin_rotation(GameObject obj, float duration, Vector3 from, Vector3 to)
    {
        var rotation = UITweener.Begin<TweenRotation>(obj, duration);
        rotation.from = from;
        rotation.to = to;
        rotation.ResetToBeginning();

        // A zero or negative duration jumps straight to the end rotation and disables the tween so
        // it does not animate.
        if (duration <= 0f)
        {
            rotation.Sample(1f, true);
            rotation.enabled = false;
        }

        return rotation;
    }

    public static TweenRotation begin_rotation(Component comp, float duration, Vector3 from, Vector3 to)
    {
        return begin_rotation(comp.gameObject, duration, from, to);
    }

    /// <summary>
    /// Destroys the children in the parent Transform.
    /// Loads, instantiates, and adds the prefab identified by the resource_id.
    /// </summary>
    /// <returns>The GameObject that was created and added</returns>
    public static GameObject attach_widget(ResourceID resource_id, Transform parent)
    {
        if (resource_id == null || parent == null)
            return null;

        // Children are destroyed before the prefab is loaded, so a failed load still leaves the
        // parent empty.
        GameHelper.destroy_children(parent);

        GameObject prefab = ResourceManager.load_prefab(resource_id);
        if (prefab == null)
            return null;

        GameObject widget = GameObject.Instantiate(prefab) as GameObject;
        // Instantiate appends "(Clone)" to the copy's name, and removing it keeps the prefab's
        // name.
        widget.name = widget.name.Replace("(Clone)", null);
        GameHelper.add_child_to_parent(widget.transform, parent, false);
        return widget;
    }
    
    public static void mirror(this AnimationCurve curve)
    {
        int index = 0;
        Keyframe[] keys = new Keyframe[curve.keys.Length];
        // Each pass copies and removes the curve's current first key until the curve is empty. The
        // mirrored keys are added only afterwards, so they never sit beside the old ones.
        while (curve.keys.Length > 0)
        {
            keys[index++] = curve.keys[0];
            curve.RemoveKey(0);
        }

        for (index = 0; index < keys.Length; index++)
        {
            // Replacing both value and time with 1 minus themselves turns the curve about (0.5,
            // 0.5). For example, a key at time 0.2 with value 0.9 moves to time 0.8 with value
            // 0.1.
            keys[index].value = 1f - keys[index].value;
            keys[index].time = 1f - keys[index].time;
            curve.AddKey(keys[index]);
        }
    }

    public static void set_text(this UILabel[] labels, string text)
    {
        foreach (var label in labels)
        {
            if (label == null)
                continue;

            label.text = text;
        }
    }

    public static void set_alpha(this UIWidget[] widgets, float alpha)
    {
        foreach (var widget in widgets)
        {
            if (widget == null)
                continue;

            widget.alpha = alpha;
        }
    }

    public static void set_available(this System.Collections.Generic.IList<UIButton> list, bool value)
    {
        foreach (UIButton b in list)
            b.IsAvailable = value;
    }

    public static void reparent(this Component component, Transform parent, bool reset_locals = false)
    {
        // Setting parent keeps the world position. reset_locals can then clear the local offsets,
        // and every child widget is told its parent changed so it can update to the new hierarchy.
        component.transform.parent = parent;
        if (reset_locals)
            GameHelper.reset_locals(component.transform);

        UIWidget[] widgets = component.GetComponentsInChildren<UIWidget>();
        Array.ForEach(widgets, x => x.ParentHasChanged());
    }

    public static System.Collections.IEnumerator incrememnt_text(UILabel label, float current, float target, float frame_delta = 0.1f, Action callback = null)
    {
        bool updating = true;

        while (updating)
        {
            // Advances once per physics step, so the counting speed follows the fixed timestep,
            // not the frame rate.
            yield return new WaitForFixedUpdate();

            // Just target the value if it is close enough
            float delta = target - current;
            // The value is rounded toward the target (floor when falling, ceil when rising) and
            // snaps to the target once that equals it. Otherwise it moves by frame_delta of the
            // remaining gap, capped at the gap. From 0 to 100 at 0.1 the label shows 10, 19, 27 …
            // and stops once current passes 99.
            if (Mathf.Sign(delta) < 0f && Mathf.FloorToInt(current) == target)
            {
                current = target;
                updating = false;
            }
            else if (Mathf.Sign(delta) > 0f && Mathf.CeilToInt(current) == target)
            {
                current = target;
                updating = false;
            }
            else
                current += Mathf.Sign(delta) * Mathf.Min(frame_delta * Mathf.Abs(delta), Mathf.Abs(delta));

            // "N0" shows the value with group separators and no decimals.
            label.text = current.ToString("N0");
        }

        // The callback runs once, after the label shows the exact target.
        if (callback != null)
            callback();
    }
}
