// Stand-in for NGUI's UIAnchor: keeps its object at a side or corner of the UI camera's view.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Side side = Side.Center;

    /// <summary>
    /// Unlike NGUI, no container or relative and pixel offsets apply: the object sits exactly on
    /// the side's viewport point.
    /// </summary>
    protected virtual void Update()
    {
        Camera cam = UICamera.mainCamera;
        if (cam == null) return;
        float x = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f
            : side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 1f : 0.5f;
        float y = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f
            : side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
        Vector3 p = cam.ViewportToWorldPoint(new Vector3(x, y, 0f));
        transform.position = new Vector3(p.x, p.y, transform.position.z);
    }
}
