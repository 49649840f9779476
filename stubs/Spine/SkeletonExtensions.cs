// Stand-in for spine-unity's SkeletonExtensions (Spine.Unity, Esoteric Software; not served by any registry): setting a slot's tint from a Unity Color.
using UnityEngine;

namespace Spine.Unity
{
    public static class SkeletonExtensions
    {
        public static void SetColor(this Slot slot, Color color)
        {
            slot.r = color.r;
            slot.g = color.g;
            slot.b = color.b;
            slot.a = color.a;
        }
    }
}
