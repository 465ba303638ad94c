// Stand-in for UnityEngine.Input (the engine cannot be had here): keys come from EngineHost.PressKey; one touch (the
// mouse follows it) comes from EngineHost.Touch while the host presses or drags; the mouse button (KeyCode.Mouse0) is pressed through EngineHost.PressKey.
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
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly object s_Lock = new object();
        static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Current = new HashSet<KeyCode>();
        static Touch s_Touch;
        static int s_TouchCount;
        static Vector3 s_Mouse;

        public static Vector3 mousePosition
        {
            get { return s_Mouse; }
        }

        public static int touchCount
        {
            get { return s_TouchCount; }
        }

        public static Touch GetTouch(int index)
        {
            // The index is ignored and the one stored touch comes back even when touchCount is 0,
            // while Unity throws for an index out of range.
            return s_Touch;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Current.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Current.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            // Keys are held for only one frame here, so GetKey equals GetKeyDown; Unity's GetKey
            // stays true for as long as the key is held.
            return s_Current.Contains(key);
        }

        internal static void Press(KeyCode key)
        {
            lock (s_Lock)
            {
                s_Pending.Add(key);
            }
        }

        internal static void SetTouch(Vector2 position, TouchPhase phase)
        {
            s_Touch = new Touch { position = position, phase = phase };
            s_TouchCount = phase == TouchPhase.Ended ? 0 : 1;
            s_Mouse = new Vector3(position.x, position.y, 0);
        }

        internal static void BeginFrame()
        {
            lock (s_Lock)
            {
                s_Current = s_Pending;
                s_Pending = new HashSet<KeyCode>();
            }
        }

        internal static void EndFrame()
        {
            s_Current = new HashSet<KeyCode>();
        }
    }
}
