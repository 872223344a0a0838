// Stand-in for Unity 4's iPhoneGeneration (the iOS device model): the game names no model, so none is listed here.
namespace UnityEngine
{
    public enum iPhoneGeneration
    {
    }
}
