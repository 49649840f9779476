// Stand-in for spine-unity's SkeletonAnimation component (Spine.Unity, Esoteric Software; not served by any registry): a world-space skeleton whose AnimationState advances every frame; nothing is drawn.
namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonComponent
    {
        public Skeleton skeleton
        {
            get { return CurrentSkeleton; }
        }
    }
}
