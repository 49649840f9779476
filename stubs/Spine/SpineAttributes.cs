// Stand-in for spine-unity's SpineAnimation attribute (Spine.Unity, Esoteric Software; not served by any registry): marks a string field as naming an animation (an editor drop-down in Unity; no behaviour).
using UnityEngine;

namespace Spine.Unity
{
    public class SpineAnimation : PropertyAttribute
    {
    }
}
