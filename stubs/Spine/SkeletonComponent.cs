// Stand-in for what spine-unity's skeleton components share (Spine.Unity, Esoteric Software; not served by any registry):
// a skeleton built from its data asset and an AnimationState that advances every frame; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public abstract class SkeletonComponent : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        private Skeleton _skeleton;
        private AnimationState _state;
        private SkeletonDataAsset _initializedFrom;

        protected Skeleton CurrentSkeleton
        {
            get
            {
                EnsureInitialized();
                return _skeleton;
            }
        }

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
            _skeleton = new Skeleton(data);
            _state = new AnimationState(data);
        }
    }
}
