// Stand-in for UnityEngine.AudioSource (Unity engine, not served by any registry): plays nothing aloud; after
// Play it counts as playing until its clip's length has passed in unscaled time (for ever when looping), and
// so do one-shots, read lazily from Time so no per-frame hook is needed.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Mute;
        private bool m_Loop;
        private bool m_Playing;
        private float m_PlayStartTime;
        private float m_OneShotsEndTime = float.MinValue;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        // Kept between 0 and 1, as in Unity.
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                    return false;
                float now = Time.unscaledTime;
                bool main = m_Playing && m_Clip != null && (m_Loop ? m_Clip.length > 0f : now - m_PlayStartTime < m_Clip.length);
                return main || now < m_OneShotsEndTime;
            }
        }

        // Starts the clip from the beginning; a switched-off source does not play.
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Playing = true;
            m_PlayStartTime = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            m_OneShotsEndTime = Mathf.Max(m_OneShotsEndTime, Time.unscaledTime + clip.length);
        }

        // Nothing resumes a paused source here (Play starts again from the beginning), so a pause ends the playing.
        public void Pause()
        {
            m_Playing = false;
            m_OneShotsEndTime = float.MinValue;
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotsEndTime = float.MinValue;
        }
    }
}
