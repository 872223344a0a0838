// Stand-in for NGUI's UIAtlas: the material holding the sprites' texture.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;

    public Material spriteMaterial { get { return material; } set { material = value; } }

    // NGUI rebuilds the sprites using this atlas here; this stand-in builds no geometry.
    public void MarkAsChanged() { }
}
