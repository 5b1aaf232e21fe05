// Engine stand-in: UnityEngine.Input, fed by the player's commands through Host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly List<KeyCode> s_QueuedKeys = new List<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static bool s_QueuedMouse;
        private static bool s_MouseDown;
        private static Vector3 s_MousePosition;

        internal static void Reset()
        {
            s_QueuedKeys.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_QueuedMouse = false;
            s_MouseDown = false;
        }

        internal static void QueueKey(KeyCode key)
        {
            s_QueuedKeys.Add(key);
        }

        internal static void QueueMouse(Vector3 position)
        {
            s_QueuedMouse = true;
            s_MousePosition = position;
        }

        internal static void MovePointer(Vector3 position)
        {
            s_MousePosition = position;
        }

        internal static void BeginFrame()
        {
            foreach (KeyCode key in s_QueuedKeys)
            {
                s_Down.Add(key);
                s_Up.Add(key);
            }
            s_QueuedKeys.Clear();
            s_MouseDown = s_QueuedMouse;
            s_QueuedMouse = false;
            if (s_MouseDown)
            {
                s_Down.Add(KeyCode.Mouse0);
                s_Up.Add(KeyCode.Mouse0);
            }
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_MouseDown = false;
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        private static KeyCode KeyFromName(string name)
        {
            switch (name)
            {
                case "escape": return KeyCode.Escape;
                case "return":
                case "enter": return KeyCode.Return;
                case "space": return KeyCode.Space;
                default: return KeyCode.None;
            }
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        public static bool anyKey
        {
            get { return s_Down.Count > 0; }
        }

        public static int touchCount
        {
            get { return s_MouseDown ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            Touch touch = new Touch();
            touch.position = s_MousePosition;
            touch.phase = TouchPhase.Began;
            touch.tapCount = 1;
            return touch;
        }

        public static Touch[] touches
        {
            get { return s_MouseDown ? new Touch[] { GetTouch(0) } : new Touch[0]; }
        }

        public static bool multiTouchEnabled { get; set; }

        public static bool touchSupported
        {
            get { return true; }
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
