// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn.
namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        internal static void BeginFrame() { }
        public static bool Button(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static void Label(string text) { }
        public static string TextField(string text) => text;
        public static void Space(float pixels) { }
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text) => screenRect;
    }
}
