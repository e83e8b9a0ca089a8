// Stand-in for the Unity engine (Input, KeyCode): keys and mouse button 0 as the host sets them through
// EngineHost.SetKey/SetMouse; a press or release shows in GetKeyDown/GetKeyUp during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        internal static void Set(KeyCode key, bool isDown)
        {
            if (isDown ? held.Add(key) : held.Remove(key)) (isDown ? pressed : released).Add(key);
        }

        internal static void BeginFrame()
        {
            down = pressed; up = released;
            pressed = new HashSet<KeyCode>(); released = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Unity's KeyCode names every key and mouse buttons Mouse1 to Mouse6; this enum names just
    /// these two, so other buttons exist only as unnamed values such as Mouse0 + 1.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }
}
