// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (Unity engine, not served by any registry): nothing is drawn;
// in the OnGUI pass of a frame, the button whose text the host's input clicked reports the click and the first text
// field gets the text typed (UnityEngine.StandIn.GuiInput).
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return GuiInput.TakeClick(text); }

        public static void Label(Rect position, string text)
        {
        }

        public static string TextField(Rect position, string text) { return text + GuiInput.TakeTyped(); }
    }

    public static class GUILayout
    {
        public static bool Button(string text) { return GuiInput.TakeClick(text); }
    }
}

namespace UnityEngine.StandIn
{
    // The developer's clicks and typing on the GUI, given by the host between frames; they reach the next frame's OnGUI
    // and are gone after it.
    public static class GuiInput
    {
        private static string s_Click;
        private static string s_Typed;
        private static int s_ClickFrame = -1;
        private static int s_TypedFrame = -1;

        public static void Click(string label)
        {
            s_Click = label;
            s_ClickFrame = Time.frameCount + 1;
        }

        public static void Type(string text)
        {
            s_Typed = text;
            s_TypedFrame = Time.frameCount + 1;
        }

        internal static void Clear()
        {
            s_ClickFrame = s_TypedFrame = -1;
        }

        internal static bool TakeClick(string label)
        {
            if (s_ClickFrame != Time.frameCount || label != s_Click)
                return false;
            s_ClickFrame = -1;
            return true;
        }

        internal static string TakeTyped()
        {
            if (s_TypedFrame != Time.frameCount)
                return "";
            s_TypedFrame = -1;
            return s_Typed;
        }
    }
}
