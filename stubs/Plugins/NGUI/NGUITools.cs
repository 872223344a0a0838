// Stand-in for NGUI's NGUITools (with the Component and list overloads of SetActive that the game calls).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    static float mGlobalVolume = 1f;
    static bool mLoaded;

    public static float soundVolume
    {
        get
        {
            if (!mLoaded) { mLoaded = true; mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f); }
            return mGlobalVolume;
        }
        set
        {
            if (mGlobalVolume == value) return;
            mLoaded = true;
            mGlobalVolume = value;
            PlayerPrefs.SetFloat("Sound", value);
        }
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        // When activating, NGUI then has each widget on the object and below it create or find its
        // panel; this stub only activates the objects, so nothing here adds a panel.
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    public static void SetActive(Component c, bool state)
    {
        if (c != null) SetActive(c.gameObject, state);
    }

    public static void SetActive<T>(IEnumerable<T> list, bool state) where T : Component
    {
        if (list == null) return;
        foreach (T c in list) SetActive(c, state);
    }

    public static void SetActive(IEnumerable<GameObject> list, bool state)
    {
        if (list == null) return;
        foreach (GameObject go in list) SetActive(go, state);
    }

    // As NGUI: an object whose children are all inactive gets them activated too (Unity 3.5 style).
    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; ++i)
        {
            if (t.GetChild(i).gameObject.activeSelf) return;
        }
        for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}
