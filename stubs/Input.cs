// Stand-in for UnityEngine.Input: the device is whoever fills these axes, buttons and keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { T }

    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new();
        public static readonly HashSet<string> heldButtons = new();
        // Down for the current frame only.
        public static readonly HashSet<string> pressedButtons = new();
        public static readonly HashSet<KeyCode> pressedKeys = new();

        /// <summary>
        /// An axis nobody set gives 0 here, whereas Unity throws for an axis not set up in the
        /// Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => heldButtons.Contains(buttonName) || pressedButtons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => pressedButtons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => pressedKeys.Contains(key);

        internal static void EndFrame()
        {
            pressedButtons.Clear();
            pressedKeys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            axes.Clear();
            heldButtons.Clear();
        }
    }
}
