// Stand-in for NGUI's UIRoot: the top of a UI; scales itself so that manualHeight pixels span 2 world units.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    protected virtual void OnEnable() { list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Update()
    {
        float s = 2f / manualHeight;
        transform.localScale = new Vector3(s, s, s);
    }
}
