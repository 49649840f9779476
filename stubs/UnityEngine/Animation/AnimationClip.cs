// Stand-in for UnityEngine.AnimationClip (Unity engine, not served by any registry): clips are engine assets that
// are not written, so a clip is a blank placeholder with no curves: it lasts 0 seconds and sampling moves nothing.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        // In seconds: a clip without curves has no length.
        public float length
        {
            get { return 0f; }
        }

        // No curves: nothing to set on the object.
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }
}
