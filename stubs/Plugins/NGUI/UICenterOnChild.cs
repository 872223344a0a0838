// Stand-in for NGUI's UICenterOnChild: springs the scroll view above it so that a child sits at the panel's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    public void CenterOn(Transform target)
    {
        UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIPanel panel = view != null ? view.GetComponent<UIPanel>() : null;
        // With no scroll view, panel or target, this stub returns, keeping the last centred object
        // and not calling onCenter; NGUI clears it to null and calls onCenter with null.
        if (panel == null || target == null) return;

        Vector3[] corners = panel.worldCorners;
        Vector3 center = (corners[2] + corners[0]) * 0.5f;
        Transform pt = panel.transform;
        mCenteredObject = target.gameObject;
        Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(center);
        // x and y are both kept, even on an axis the scroll view cannot move along; NGUI zeroes
        // that part of the offset.
        offset.z = 0f;
        SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
        if (onCenter != null) onCenter(mCenteredObject);
    }
}
