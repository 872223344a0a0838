// Stand-in for Unity's LayerMask: the layer names of the game's project settings in a fixed table.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers (0-5), then the game's own layers from 8 on.
        private static readonly string[] s_names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Interface", "Joystick", "TouchInput", "Machine", "Claw", "MachineBoundaryWall", "MachineBoundaryFloor",
            "ClawCollision", "WorldObject", "HaltRope", "Targeter", "GripDetector", "Tutorial", "PrizeWheelCollision"
        };

        public int value;

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_names, layerName);
        }
    }
}
