// Stand-in for UnityEngine.Audio's AudioMixer and AudioMixerSnapshot (Unity engine, not served by any registry):
// a mixer remembers which of its snapshots was last moved to; no sound is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal AudioMixerSnapshot m_CurrentSnapshot;

        internal AudioMixer()
        {
        }
    }

    public class AudioMixerSnapshot : Object
    {
        private AudioMixer m_AudioMixer;

        // A blank snapshot with a mixer of its own (what Resources.Load gives for missing art).
        internal AudioMixerSnapshot()
        {
            m_AudioMixer = new AudioMixer();
        }

        public AudioMixer audioMixer { get { return m_AudioMixer; } }

        // The fade has nothing to sound through, so the mixer is at this snapshot at once.
        public void TransitionTo(float timeToReach)
        {
            m_AudioMixer.m_CurrentSnapshot = this;
        }
    }
}
