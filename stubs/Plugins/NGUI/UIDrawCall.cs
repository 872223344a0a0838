// Stand-in for NGUI's UIDrawCall: the batch a panel draws its widgets in (nothing is drawn here).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public int renderQueue { get; set; }
}
