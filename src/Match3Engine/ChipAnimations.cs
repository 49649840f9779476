/*
 * Stores, as a reusable asset, the animation clips a chip plays in each of its states, plus a list
 * of extra clips each keyed by a hash string.
 */
using UnityEngine;

namespace Match3Engine {

    /// <summary>
    /// Animation collection resource
    /// </summary>
    public class ChipAnimations : ScriptableObject {
        public AnimationClip AppearAnimation;
        public AnimationClip DestroyAnimation;
        public AnimationClip IdleAnimation;
        public AnimationClip FallAnimation;
        public AnimationClip FadeInAnimation;
        public AnimationClip FadeOutAnimation;
        public AnimationClip BumpDownAnimation;
        public AnimationClip LandingAnimation;
        public AnimationClip HintAnimation;
        public AnimationClip LockedAnimation;
        public AnimationClip DefeatAnimation;

        public AnimationInfo[] Animations;

        /// <summary>
        /// Serializable so the hash and clip pairs can be edited in the asset.
        /// </summary>
        [System.Serializable]
        public struct AnimationInfo {
            public string hash;
            public AnimationClip clip;
        }
    }
}
