// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode: state fed by the Host before the frame it belongs to.
// A key pressed with PressKey is down in the next frame and up in the one after; the touches given to SetTouches hold
// for the next frame only. A phone has no mouse and no axes: their buttons stay up and their values 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        KeypadEnter = 271,
        Home = 278,
        F2 = 283,
        Menu = 319
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> s_key_frames = new Dictionary<KeyCode, int>();
        private static Touch[] s_touches = new Touch[0];
        private static int s_touch_frame = -1;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static int touchCount { get { return Time.frameCount == s_touch_frame ? s_touches.Length : 0; } }

        public static bool anyKeyDown
        {
            get
            {
                foreach (int frame in s_key_frames.Values)
                {
                    if (frame == Time.frameCount)
                    {
                        return true;
                    }
                }
                return GetMouseButtonDown(0);
            }
        }

        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static bool GetKeyUp(KeyCode key)
        {
            int frame;
            return s_key_frames.TryGetValue(key, out frame) && frame + 1 == Time.frameCount;
        }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }

        // Host side: the next frame to run is Time.frameCount + 1.
        public static void PressKey(KeyCode key) { s_key_frames[key] = Time.frameCount + 1; }

        public static void SetTouches(Touch[] touches)
        {
            s_touches = touches;
            s_touch_frame = Time.frameCount + 1;
        }
    }
}
