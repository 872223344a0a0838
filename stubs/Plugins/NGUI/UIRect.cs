// Stand-in for NGUI's UIRect: the common base of widgets and panels (their alpha, which TweenAlpha drives).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}
