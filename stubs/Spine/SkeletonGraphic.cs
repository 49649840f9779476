// Stand-in for spine-unity's SkeletonGraphic component (Spine.Unity, Esoteric Software; not served by any registry): a UI skeleton whose AnimationState advances every frame. The game uses no Graphic members on it, so it is a plain MonoBehaviour; nothing is drawn.
namespace Spine.Unity
{
    public class SkeletonGraphic : SkeletonComponent
    {
        public SkeletonData SkeletonData
        {
            get { return CurrentSkeleton.Data; }
        }
    }
}
