// Stand-in for NGUI's UIPopupList: a click opens a drop-down list of its items as labels under one child object.
// DropDownList, background_width and get_label_position are the game's additions to NGUI's class.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int fontSize = 16;
    public Vector2 padding = new Vector2(4f, 4f);

    [SerializeField] string mSelectedItem;
    GameObject mChild;
    UISprite mBackground;
    List<UILabel> mLabelList = new List<UILabel>();

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            mSelectedItem = value;
            if (value != null) EventDelegate.Execute(onChange);
        }
    }

    public bool isOpen { get { return mChild != null; } }
    public GameObject DropDownList { get { return mChild; } }
    public float background_width { get { return mBackground != null ? mBackground.width : 0f; } }

    public Vector3 get_label_position(int index)
    {
        return mLabelList[index].transform.position;
    }

    public void OnClick()
    {
        // This stub opens only on a click; NGUI's openOn setting can also make the list open on a
        // right click, on a double click, or only from code.
        if (mChild == null && enabled && items.Count > 0) Show();
    }

    public void Close()
    {
        if (mChild == null) return;
        mLabelList.Clear();
        mBackground = null;
        // The list is destroyed at once; NGUI can instead animate it closed before destroying it.
        Destroy(mChild);
        mChild = null;
    }

    void Show()
    {
        mChild = new GameObject("Drop-down List");
        mChild.layer = gameObject.layer;
        mBackground = mChild.AddComponent<UISprite>();
        mBackground.pivot = UIWidget.Pivot.TopLeft;
        attach(mChild.transform, Vector3.zero);
        UIWidget own = GetComponent<UIWidget>();
        float step = fontSize + padding.y, y = -padding.y;
        foreach (string item in items)
        {
            GameObject go = new GameObject(item);
            go.layer = mChild.layer;
            UILabel label = go.AddComponent<UILabel>();
            label.text = item;
            label.pivot = UIWidget.Pivot.TopLeft;
            // Labels get only their text and position, with no collider or listener, so clicking
            // an item never sets value; in NGUI, clicking an item label selects that item and
            // closes the list.
            attach(go.transform, new Vector3(padding.x, y, -1f), mChild.transform);
            mLabelList.Add(label);
            y -= step;
        }
        mBackground.width = own != null ? own.width : 0;
        mBackground.height = Mathf.RoundToInt(-y + padding.y);
    }

    void attach(Transform t, Vector3 local, Transform parent = null)
    {
        t.parent = parent ?? transform;
        t.localPosition = local;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }
}
