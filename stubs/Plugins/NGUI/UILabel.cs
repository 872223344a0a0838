// Stand-in for NGUI's UILabel: a widget holding text. No font is measured.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
}
