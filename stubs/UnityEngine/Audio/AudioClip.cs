// Stand-in for UnityEngine.AudioClip (Unity engine, not served by any registry): a sound asset; no sound data is
// kept. Clips are missing art: a blank clip lasts 0 seconds.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A blank, silent clip (what Resources.Load gives for missing art).
        private AudioClip()
        {
        }

        // In seconds.
        public float length { get { return 0f; } }
    }
}
