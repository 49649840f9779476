// Stand-in for UnityEngine.Rendering.SortingGroup (Unity engine, not served by any registry): the game's files
// name the UnityEngine.Rendering namespace but call none of its members, so this is here only as its type.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
    }
}
