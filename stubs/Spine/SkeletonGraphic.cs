// Stand-in for spine-unity's SkeletonGraphic component (Spine.Unity, Esoteric Software; not served by any registry): a UI skeleton whose AnimationState advances every frame. The game uses no Graphic members on it, so it is a plain MonoBehaviour; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        private Skeleton _skeleton;
        private AnimationState _state;
        private SkeletonDataAsset _initializedFrom;

        public SkeletonData SkeletonData
        {
            get
            {
                EnsureInitialized();
                return _skeleton.Data;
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
