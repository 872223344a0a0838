// Stand-in for NGUI's UIScrollView: a panel whose content the player drags.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;

    // Drags come through UICamera's press and drag events, which this stand-in does not send: never dragging.
    public bool isDragging { get { return false; } }
}
