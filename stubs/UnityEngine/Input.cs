// Stand-in for Unity: input is state that a run sets (keys, mouse buttons, mouse position).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A run presses and releases keys and buttons between frames with SetKey / SetMouseButton. As in
    /// Unity, input is read at the start of a frame: a press or release made now shows as "down"/"up"
    /// during the next frame only (the frame whose Time.frameCount is one more than now).
    /// </summary>
    public static class Input
    {
        private sealed class ButtonState
        {
            public bool Held;
            public int ChangedAtFrame = int.MinValue;
        }

        private static readonly Dictionary<KeyCode, ButtonState> Keys = new Dictionary<KeyCode, ButtonState>();
        private static readonly Dictionary<int, ButtonState> MouseButtons = new Dictionary<int, ButtonState>();

        /// <summary>Pointer position in screen pixels (z = 0); a run sets it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => IsHeld(Keys, key);
        public static bool GetKeyDown(KeyCode key) => ChangedThisFrame(Keys, key, true);
        public static bool GetKeyUp(KeyCode key) => ChangedThisFrame(Keys, key, false);

        public static bool GetMouseButton(int button) => IsHeld(MouseButtons, button);
        public static bool GetMouseButtonDown(int button) => ChangedThisFrame(MouseButtons, button, true);
        public static bool GetMouseButtonUp(int button) => ChangedThisFrame(MouseButtons, button, false);

        /// <summary>Presses (true) or releases (false) a key.</summary>
        public static void SetKey(KeyCode key, bool pressed) => Set(Keys, key, pressed);

        /// <summary>Presses (true) or releases (false) a mouse button: 0 left, 1 right, 2 middle.</summary>
        public static void SetMouseButton(int button, bool pressed) => Set(MouseButtons, button, pressed);

        internal static void Reset()
        {
            Keys.Clear();
            MouseButtons.Clear();
            mousePosition = Vector3.zero;
        }

        private static void Set<TKey>(Dictionary<TKey, ButtonState> states, TKey key, bool pressed)
        {
            if (!states.TryGetValue(key, out ButtonState state))
            {
                state = new ButtonState();
                states[key] = state;
            }
            if (state.Held == pressed) return;
            state.Held = pressed;
            state.ChangedAtFrame = Time.frameCount;
        }

        private static bool IsHeld<TKey>(Dictionary<TKey, ButtonState> states, TKey key) =>
            states.TryGetValue(key, out ButtonState state) && state.Held;

        private static bool ChangedThisFrame<TKey>(Dictionary<TKey, ButtonState> states, TKey key, bool toHeld) =>
            states.TryGetValue(key, out ButtonState state) && state.Held == toHeld &&
            Time.frameCount == state.ChangedAtFrame + 1;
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
    }
}
