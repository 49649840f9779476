// Stand-in for spine-unity's SkeletonDataAsset (Spine.Unity, Esoteric Software; not served by any registry): the asset holding a skeleton's exported JSON, read once into a SkeletonData.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;

        private SkeletonData _skeletonData;

        // An asset without JSON gives an empty skeleton (no bones, slots or animations).
        internal SkeletonData GetSkeletonData()
        {
            if (_skeletonData == null)
            {
                _skeletonData = skeletonJSON != null ? SkeletonData.FromJson(skeletonJSON.text) : new SkeletonData();
            }
            return _skeletonData;
        }
    }
}
