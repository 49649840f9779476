/*
 * Caches the required Animation component in Awake into a protected field that subclasses can use.
 */
using UnityEngine;

namespace Match3Engine
{
    [RequireComponent(typeof(Animation))]
    public class AnimationController : MonoBehaviour
    {
        protected Animation animation;

        virtual protected void Awake()
        {
            animation = GetComponent<Animation>();
        }
    }
}
