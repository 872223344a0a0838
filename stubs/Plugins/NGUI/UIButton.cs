// Stand-in for NGUI's UIButton: on click runs its onClick delegates, with UIButton.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    // The maker's own addition to NGUI: a button that is not available raises this instead of its onClick.
    public static event System.Action on_unavailable_button_click;

    public bool IsAvailable = true;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    // As NGUI: a button is enabled while it and its collider are.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col != null && col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    public void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        if (IsAvailable) EventDelegate.Execute(onClick);
        else if (on_unavailable_button_click != null) on_unavailable_button_click();
        current = null;
    }
}
