// Stand-in for spine-unity's SkeletonAnimation component (Spine.Unity, Esoteric Software; not served by any registry): a world-space skeleton whose AnimationState advances every frame; nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized]
        public Skeleton skeleton;

        private AnimationState _state;
        private SkeletonDataAsset _initializedFrom;

        public AnimationState AnimationState
        {
            get
            {
                EnsureInitialized();
                return _state;
            }
        }

        private void Awake()
        {
            EnsureInitialized();
        }

        // A data asset set after AddComponent is picked up before the first frame.
        private void Start()
        {
            EnsureInitialized();
        }

        private void Update()
        {
            EnsureInitialized();
            _state.Update(Time.deltaTime);
        }

        private void EnsureInitialized()
        {
            if (_state != null && ReferenceEquals(_initializedFrom, skeletonDataAsset))
            {
                return;
            }
            _initializedFrom = skeletonDataAsset;
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData() : new SkeletonData();
            skeleton = new Skeleton(data);
            _state = new AnimationState(data);
        }
    }
}
