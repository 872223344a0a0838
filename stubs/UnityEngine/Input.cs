// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode: state fed by the Host before the frame it belongs to.
// A key pressed with PressKey is down in the next frame and up in the one after; a mouse button change shows
// in GetMouseButtonDown/Up during the next frame; the touches given to SetTouches hold for the next frame only.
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
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static Touch[] s_touches = new Touch[0];
        private static int s_touch_frame = -1;
        private static bool s_mouse_down;
        private static int s_mouse_frame = -1;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }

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

        public static bool GetMouseButton(int button) { return button == 0 && s_mouse_down; }
        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && s_mouse_frame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_mouse_down && s_mouse_frame == Time.frameCount; }

        public static float GetAxis(string axisName)
        {
            float value;
            return s_axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        // Host side: the next frame to run is Time.frameCount + 1.
        public static void PressKey(KeyCode key) { s_key_frames[key] = Time.frameCount + 1; }

        public static void SetTouches(Touch[] touches)
        {
            s_touches = touches;
            s_touch_frame = Time.frameCount + 1;
        }

        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            if (down != s_mouse_down)
            {
                s_mouse_down = down;
                s_mouse_frame = Time.frameCount + 1;
            }
        }

        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
    }
}
