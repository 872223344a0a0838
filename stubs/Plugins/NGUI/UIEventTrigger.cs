// Stand-in for NGUI's UIEventTrigger: on click runs its onClick delegates, with UIEventTrigger.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public void OnClick()
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}
