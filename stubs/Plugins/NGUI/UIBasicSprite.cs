// Stand-in for NGUI's UIBasicSprite: the base of sprites and textures.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    [SerializeField] protected Type mType = Type.Simple;

    public Type type { get { return mType; } set { mType = value; } }
}
