// Stand-in for NGUI's UIGrid: lays its active children out in a row of cells (sorted by name if sorted is set).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;

    protected virtual void Start() { Reposition(); }

    public void Reposition()
    {
        Transform t = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeInHierarchy) list.Add(c);
        }
        if (sorted) list.Sort((a, b) => string.Compare(a.name, b.name));

        int x = 0;
        foreach (Transform c in list)
        {
            c.localPosition = new Vector3(cellWidth * x++, 0f, c.localPosition.z);
        }
    }
}
