// Stand-in for Unity's Input: the host sets the mouse, keys and touches (Engine.Press/Drag/Release/Key,
// Input.SetTouches); "Down"/"Up" hold for the one frame that follows.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
    }

    public sealed class Input
    {
        static bool s_Held, s_Down, s_Up;
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static readonly Gyroscope s_Gyro = new Gyroscope();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_Touches.Length; } }
        public static Gyroscope gyro { get { return s_Gyro; } }
        public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_Down; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        /// <summary>
        /// True only in the frame the host sets the key, like GetKeyDown, unlike Unity, where it
        /// stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return s_KeysDown.Contains(key); }
        /// <summary>
        /// Always false here; in Unity it is true in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        /// <summary>The host sets the touches for the coming frame.</summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = touches; }

        internal static void Set(Vector3 screen, bool held, bool down, bool up)
        {
            mousePosition = screen;
            s_Held = held;
            s_Down = down;
            s_Up = up;
        }

        internal static void EndFrame()
        {
            s_Down = s_Up = false;
            s_KeysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held = false;
            mousePosition = Vector3.zero;
            s_Touches = new Touch[0];
        }
    }
}
