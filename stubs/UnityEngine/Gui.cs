// Headless stand-in for UnityEngine used to run SwimFish: immediate-mode GUI, screen and input (nothing is ever pressed).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static List<string> Items = new List<string>();
        internal static List<string> Clicks = new List<string>();
        internal static Dictionary<int, string> Typed = new Dictionary<int, string>();
        internal static int TextAreaCount;

        public static void Box(Rect position, string text) { Items.Add("[box] " + text); }
        public static void Label(Rect position, string text) { Items.Add("[label] " + text); }
        public static void DrawTexture(Rect position, Texture image) { Items.Add("[texture] " + (image != null ? image.name : string.Empty)); }

        /// <summary>
        /// True once per caption queued in Clicks; in Unity it is true in the frame the user
        /// clicks.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Items.Add("[button] " + text);
            return Clicks.Remove(text);
        }

        public static string TextArea(Rect position, string text)
        {
            int index = TextAreaCount++;
            string typed;
            if (Typed.TryGetValue(index, out typed)) text = typed;
            Items.Add("[textarea " + index + "] " + text);
            return text;
        }
    }

    public static class Screen
    {
        static int w = 1280, h = 720;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static Resolution currentResolution { get { Resolution r; r.width = 1280; r.height = 720; return r; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Applies at once in this stub; Unity applies a resolution change when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
    }

    public enum KeyCode
    {
        F1 = 282, F2 = 283, F10 = 291, F11 = 292, F12 = 293
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetKey(string name) { return false; }
        public static bool GetKeyUp(string name) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
