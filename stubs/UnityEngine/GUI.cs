// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn: each OnGUI call records
// what it showed, and the host clicks buttons and types into fields.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static List<string> shown = new List<string>(), showing = new List<string>();
        internal static readonly List<string> clicks = new List<string>();
        internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();

        internal static void Reset()
        {
            shown = new List<string>();
            showing = new List<string>();
            clicks.Clear();
            typed.Clear();
        }

        /// <summary>Each frame's OnGUI pass makes a new record.</summary>
        internal static void BeginFrame() => showing = new List<string>();
        internal static void EndFrame() => shown = showing;

        /// <summary>True once, the next time a button the host clicked is shown.</summary>
        internal static bool ShowButton(string text)
        {
            showing.Add("button:" + text);
            return clicks.Remove(text);
        }

        /// <summary>A field the host typed into returns that text once.</summary>
        internal static string ShowField(string text)
        {
            showing.Add("field:" + text);
            if (!typed.Remove(text, out string entered)) return text;
            return entered;
        }

        public static bool Button(Rect position, string text) => ShowButton(text);
        public static string TextField(Rect position, string text) => ShowField(text);
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.ShowButton(text);
        public static void Label(string text) => GUI.showing.Add("label:" + text);
        public static string TextField(string text) => GUI.ShowField(text);
        public static void Space(float pixels) { }
        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        /// <summary>Records the window's title and calls its function at once.</summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            GUI.showing.Add("window:" + text);
            func(id);
            return screenRect;
        }
    }
}
