// Stand-in for Unity's UnityEngine.Events namespace (the game names it in a using line only).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
