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
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        // A pressed control: held now, and the frames when it last went down and up.
        class Control
        {
            public bool held;
            public int downFrame = -1;
            public int upFrame = -1;
        }

        static readonly Dictionary<KeyCode, Control> keys = new Dictionary<KeyCode, Control>();
        static readonly Dictionary<string, Control> buttons = new Dictionary<string, Control>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] currentTouches = new Touch[0];
        static Vector3 mouse;
        static int anyDownFrame = -1;
        static int openFrame = -1;

        public static bool touchSupported { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;

        // A change made between frames counts in the next frame (frameCount already advanced); one made while a
        // frame runs counts in the frame after it.
        static void Change(Control c, bool down)
        {
            if (c.held == down) return;
            c.held = down;
            int frame = openFrame == Time.frameCount ? Time.frameCount + 1 : Time.frameCount;
            if (down) { c.downFrame = frame; anyDownFrame = frame; }
            else c.upFrame = frame;
        }

        // Called by EngineLoop.Step at the start of each frame.
        internal static void InternalBeginFrame() { openFrame = Time.frameCount; }

        static Control Of<TKey>(Dictionary<TKey, Control> d, TKey k)
        {
            if (!d.TryGetValue(k, out Control c)) d[k] = c = new Control();
            return c;
        }

        // Setters for the host and tests.
        public static void SetKey(KeyCode key, bool down) => Change(Of(keys, key), down);
        public static void SetButton(string name, bool down) => Change(Of(buttons, name), down);
        public static void SetAxis(string name, float v) { axes[name] = v; }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetTouches(params Touch[] touches) { currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        static bool Held(Control c) => c != null && c.held;
        static bool Down(Control c) => c != null && c.held && c.downFrame == Time.frameCount;
        static bool Up(Control c) => c != null && !c.held && c.upFrame == Time.frameCount;

        static KeyCode Parse(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left cmd": return KeyCode.LeftCommand;
                case "right cmd": return KeyCode.RightCommand;
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.StartsWith("[") && n.EndsWith("]") && n.Length == 3 && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            if (System.Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k)) return k;
            throw new System.ArgumentException("Input Key named: " + name + " is unknown");
        }

        static Control KeyControl(KeyCode key) => keys.TryGetValue(key, out Control c) ? c : null;
        static Control ButtonControl(string name) => buttons.TryGetValue(name, out Control c) ? c : null;

        public static bool GetKey(KeyCode key) => Held(KeyControl(key));
        public static bool GetKeyDown(KeyCode key) => Down(KeyControl(key));
        public static bool GetKeyUp(KeyCode key) => Up(KeyControl(key));
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));

        public static bool GetButton(string buttonName) => Held(ButtonControl(buttonName));
        public static bool GetButtonDown(string buttonName) => Down(ButtonControl(buttonName));
        public static bool GetButtonUp(string buttonName) => Up(ButtonControl(buttonName));

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => mouse;

        public static bool anyKey
        {
            get
            {
                foreach (Control c in keys.Values) if (c.held) return true;
                foreach (Control c in buttons.Values) if (c.held) return true;
                return false;
            }
        }
        public static bool anyKeyDown => anyDownFrame == Time.frameCount && anyKey;

        public static int touchCount => currentTouches.Length;
        public static Touch GetTouch(int index) => currentTouches[index];
        public static Touch[] touches => (Touch[])currentTouches.Clone();

        static partial void ResetStatePartial()
        {
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            currentTouches = new Touch[0];
            mouse = Vector3.zero;
            anyDownFrame = -1;
            openFrame = -1;
        }
    }
}
