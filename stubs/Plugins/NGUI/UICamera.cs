// Stand-in for NGUI's UICamera: the camera that sees the UI; tells of screen resizes and of the object under
// the touch or mouse.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();

    public static OnScreenResize onScreenResize;
    public static GameObject hoveredObject;
    public static List<UICamera> list = new List<UICamera>();

    static int sWidth, sHeight;

    public static Camera mainCamera { get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; } }

    protected virtual void Awake()
    {
        // Cameras stay in the order they woke, so list[0], which is mainCamera and the one that
        // reports resizes, is the first one created; NGUI sorts its list by camera depth.
        list.Add(this);
        if (sWidth == 0) { sWidth = Screen.width; sHeight = Screen.height; }
    }

    protected virtual void OnDestroy() { list.Remove(this); }

    protected virtual void Update()
    {
        if (list[0] != this) return;
        if (Screen.width != sWidth || Screen.height != sHeight)
        {
            sWidth = Screen.width;
            sHeight = Screen.height;
            if (onScreenResize != null) onScreenResize();
        }

        Camera cam = GetComponent<Camera>();
        RaycastHit hit;
        Vector3 pos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        // Hovering here is a physics raycast against every collider, with no event mask and no
        // ordering by widget depth as in NGUI.
        hoveredObject = cam != null && Physics.Raycast(cam.ScreenPointToRay(pos), out hit) ? hit.collider.gameObject : null;
    }
}
