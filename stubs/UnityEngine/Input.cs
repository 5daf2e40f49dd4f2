// Stand-in for the Unity engine: input, set by the host between frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Break, Escape, Space, Return,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Mouse0, Mouse1, Mouse2,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
        Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
        Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19,
        Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4,
        Joystick2Button5, Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9,
        Joystick2Button10, Joystick2Button11, Joystick2Button12, Joystick2Button13, Joystick2Button14,
        Joystick2Button15, Joystick2Button16, Joystick2Button17, Joystick2Button18, Joystick2Button19,
        Joystick3Button0, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4,
        Joystick3Button5, Joystick3Button6, Joystick3Button7, Joystick3Button8, Joystick3Button9,
        Joystick3Button10, Joystick3Button11, Joystick3Button12, Joystick3Button13, Joystick3Button14,
        Joystick3Button15, Joystick3Button16, Joystick3Button17, Joystick3Button18, Joystick3Button19,
        Joystick4Button0, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4,
        Joystick4Button5, Joystick4Button6, Joystick4Button7, Joystick4Button8, Joystick4Button9,
        Joystick4Button10, Joystick4Button11, Joystick4Button12, Joystick4Button13, Joystick4Button14,
        Joystick4Button15, Joystick4Button16, Joystick4Button17, Joystick4Button18, Joystick4Button19
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// The host holds and releases keys, or presses one for a single frame, between frames; a key
    /// is "down" on the frame it is first held.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> current = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        static string[] joystickNames = new string[0];

        public static Vector3 mousePosition { get; set; }

        // ---- set by the host

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        /// <summary>Down on the next frame, up on the one after.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>As in the engine, the mouse position follows the first touch while one is down.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            touchList = touches;
            if (touches.Length > 0)
                mousePosition = touches[0].position;
        }
        public static void SetJoystickNames(params string[] names) { joystickNames = names; }

        internal static void BeginFrame()
        {
            previous = current;
            current = new HashSet<KeyCode>(held);
            current.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            current.Clear();
            previous.Clear();
            axes.Clear();
            touchList = new Touch[0];
            joystickNames = new string[0];
            mousePosition = Vector3.zero;
        }

        // ---- read by scripts

        public static bool GetKey(KeyCode key) { return current.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }
        public static bool anyKeyDown { get { return current.Any(k => !previous.Contains(k)); } }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static string[] GetJoystickNames() { return joystickNames; }

        /// <summary>Horizontal and Vertical follow A/D, W/S and the arrows; other axes read what the host set.</summary>
        public static float GetAxis(string axisName)
        {
            // Keys give -1, 0 or 1 at once in this stub. Unity's GetAxis instead eases keyboard
            // axes toward that value over several frames. For example, D and A held together give
            // 1 - 1 = 0.
            if (axisName == "Horizontal")
                return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
            if (axisName == "Vertical")
                return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
            // An axis name the host never set reads 0 here. Unity instead throws an
            // ArgumentException for an axis not set up in the Input Manager.
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        static float Pair(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
    }
}
