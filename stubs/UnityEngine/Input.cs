// Stand-in for Unity's input (UnityEngine is not available here): the host sets each frame's touches, keys and mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    // Values as in Unity.
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static Touch[] frameTouches = new Touch[0];
        static readonly HashSet<string> keysDown = new HashSet<string>();
        static bool mouseDown, mouseHeld;
        static Vector3 mousePos;

        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }

        public static Vector3 mousePosition { get { return mousePos; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        // As in Unity, a button is also held on the frame it goes down.
        public static bool GetMouseButton(int button) { return button == 0 && (mouseDown || mouseHeld); }

        // Unity's key names: "s", "escape", "space", "return", ...
        public static bool GetKeyDown(string name) { return name != null && keysDown.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && keysDown.Contains(key.ToString().ToLowerInvariant()); }

        // Host: the state the next frames see; it stays until set again.
        public static void SetFrame(Touch[] touches, string[] keysDown, bool mouseDown, bool mouseHeld, Vector3 mousePosition)
        {
            frameTouches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
            Input.keysDown.Clear();
            if (keysDown != null)
                foreach (string k in keysDown)
                    if (k != null) Input.keysDown.Add(k.Trim().ToLowerInvariant());
            Input.mouseDown = mouseDown;
            Input.mouseHeld = mouseHeld;
            mousePos = mousePosition;
        }

        // Host: no touches, keys or mouse buttons.
        public static void ResetHost()
        {
            frameTouches = new Touch[0];
            keysDown.Clear();
            mouseDown = mouseHeld = false;
            mousePos = new Vector3(0f, 0f, 0f);
        }
    }
}
