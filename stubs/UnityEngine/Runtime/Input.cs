// Stand-in for Unity's Input, Touch and TouchPhase (UnityEngine.InputModule): state handed in by the host and tests through setters.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // A pressed control: held now, and the frame when it last went down.
        class Control
        {
            public bool held;
            public int downFrame = -1;
        }

        static readonly Dictionary<KeyCode, Control> keys = new Dictionary<KeyCode, Control>();
        static Touch[] currentTouches = new Touch[0];
        static Vector3 mouse;
        static int openFrame = -1;

        // Called by EngineLoop.Step at the start of each frame.
        internal static void InternalBeginFrame() { openFrame = Time.frameCount; }

        // Setters for the host and tests. A change made between frames counts in the next frame (frameCount already
        // advanced); one made while a frame runs counts in the frame after it.
        public static void SetKey(KeyCode key, bool down)
        {
            if (!keys.TryGetValue(key, out Control c)) keys[key] = c = new Control();
            if (c.held == down) return;
            c.held = down;
            if (down) c.downFrame = openFrame == Time.frameCount ? Time.frameCount + 1 : Time.frameCount;
        }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetTouches(params Touch[] touches) { currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out Control c) && c.held;
        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out Control c) && c.held && c.downFrame == Time.frameCount;

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => mouse;

        public static int touchCount => currentTouches.Length;
        public static Touch GetTouch(int index) => currentTouches[index];
        public static Touch[] touches => (Touch[])currentTouches.Clone();

        internal static void ResetState()
        {
            keys.Clear();
            currentTouches = new Touch[0];
            mouse = Vector3.zero;
            openFrame = -1;
        }
    }
}
