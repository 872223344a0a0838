// Stand-in for NGUI's UIWidget: a rectangle of the UI with size, pivot and colour. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    // NGUI's values: a 3 x 3 layout, read row by row from the top left (see pivotOffset).
    public enum Pivot { TopLeft = 0, TopRight = 2, Center = 4 }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    [System.NonSerialized] public UIDrawCall drawCall;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }

    // As NGUI: changing the pivot keeps the rectangle where it is on screen.
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = corner();
            mPivot = value;
            Vector3 d = before - corner();
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + d.x, p.y + d.y, p.z);
        }
    }

    public Vector2 pivotOffset
    {
        get
        {
            int i = (int)mPivot;
            return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
        }
    }

    Vector3 corner()
    {
        Vector2 o = pivotOffset;
        return transform.TransformPoint(new Vector3(-o.x * mWidth, -o.y * mHeight, 0f));
    }

    // NGUI re-finds the parent panel here; this stand-in caches none.
    public void ParentHasChanged() { }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
    }
}
