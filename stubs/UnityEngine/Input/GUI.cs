// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (Unity engine, not served by any registry): nothing is drawn and no one clicks, so buttons report false and text fields keep their text.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }

        public static void Label(Rect position, string text)
        {
        }

        public static string TextField(Rect position, string text) { return text; }
    }

    public static class GUILayout
    {
        public static bool Button(string text) { return false; }
    }
}
