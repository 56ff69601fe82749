// Stand-in for Unity: input is state that a run sets (keys and the mouse position).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A run presses and releases keys between frames with SetKey. As in Unity, input is read at the
    /// start of a frame: a release made now shows as "up" during the next frame only (the frame whose
    /// Time.frameCount is one more than now), and a press of the left button (KeyCode.Mouse0) shows as
    /// "down" the same way.
    /// </summary>
    public static class Input
    {
        private sealed class ButtonState
        {
            public bool Held;
            public int ChangedAtFrame = int.MinValue;
        }

        private static readonly Dictionary<KeyCode, ButtonState> Keys = new Dictionary<KeyCode, ButtonState>();

        /// <summary>Pointer position in screen pixels (z = 0); a run sets it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => Keys.TryGetValue(key, out ButtonState state) && state.Held;

        public static bool GetKeyUp(KeyCode key) => ChangedLastFrame(key, false);

        public static bool GetMouseButtonDown(int button) => ChangedLastFrame(KeyCode.Mouse0 + button, true);

        /// <summary>Whether the key was pressed (held = true) or released (false) just before this frame.</summary>
        private static bool ChangedLastFrame(KeyCode key, bool held) =>
            Keys.TryGetValue(key, out ButtonState state) && state.Held == held && Time.frameCount == state.ChangedAtFrame + 1;

        /// <summary>Presses (true) or releases (false) a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!Keys.TryGetValue(key, out ButtonState state))
            {
                state = new ButtonState();
                Keys[key] = state;
            }
            if (state.Held == pressed) return;
            state.Held = pressed;
            state.ChangedAtFrame = Time.frameCount;
        }

        internal static void Reset()
        {
            Keys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>The keys the game reads, with Unity's values.</summary>
    public enum KeyCode
    {
        None = 0,
        A = 97,
        RightControl = 305,
        LeftControl = 306,
        RightCommand = 309,
        LeftCommand = 310,
        Mouse0 = 323,
    }
}
