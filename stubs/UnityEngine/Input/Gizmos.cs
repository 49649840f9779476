// Stand-in for UnityEngine's Gizmos (Unity engine, not served by any registry): editor-only debug drawing, so it holds the colour and draws nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
