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
            // Only button 0 exists, and a queued click is both down and up in one frame; in Unity
            // the release shows on a later frame.
            return button == 0 && s_MouseDown;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }
    }
}
