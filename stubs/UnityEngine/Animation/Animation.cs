// Stand-in for UnityEngine's legacy Animation and AnimationState (Unity engine, not served by any registry):
// named clip states that play once for their clip's length; times are read lazily from Time.time, so a
// state runs over the frame loop with no per-frame hook. Clips do not move anything while playing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        private AnimationClip m_Clip;
        private string m_Name;
        private bool m_Enabled;
        private float m_StartTime;
        private float m_Speed = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            m_Clip = clip;
            m_Name = name;
        }

        public string name { get { return m_Name; } }

        public AnimationClip clip { get { return m_Clip; } }

        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

        // On while playing; a state that reaches its clip's end switches off, as a clip that does not loop does.
        public bool enabled
        {
            get { return IsRunning; }
            set
            {
                if (!value)
                    m_Enabled = false;
                else if (!IsRunning)
                    Start(Time.time);
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                float current = time;
                m_Speed = value;
                time = current;
            }
        }

        // Seconds into the clip.
        public float time
        {
            get { return m_Enabled ? (Time.time - m_StartTime) * m_Speed : 0f; }
            set { m_StartTime = Time.time - (m_Speed != 0f ? value / m_Speed : 0f); }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : (m_Enabled ? 1f : 0f); }
            set { time = value * length; }
        }

        // Playing: switched on, already begun (a queued state may start later) and not yet at the clip's end.
        internal bool IsRunning
        {
            get
            {
                if (!m_Enabled)
                    return false;
                return Time.time < m_StartTime || time < length;
            }
        }

        // When this state reaches the clip's end, in Time.time.
        internal float EndTime
        {
            get { return m_Speed > 0f ? m_StartTime + length / m_Speed : float.MaxValue; }
        }

        internal void Start(float startTime)
        {
            m_Enabled = true;
            m_StartTime = startTime;
        }

        internal void Stop()
        {
            m_Enabled = false;
            m_StartTime = Time.time;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private AnimationClip m_Clip;
        private bool m_PlayAutomatically = true;
        private readonly List<AnimationState> m_States = new List<AnimationState>();
        // The clips that the asset lists, by their names: each joins the states when first asked for.
        [SerializeField] private AnimationClip[] m_Animations;

        // The default clip, played by Play().
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool playAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in m_States)
                    if (state.IsRunning)
                        return true;
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in m_States)
                    if (state.name == name)
                        return state;
                foreach (AnimationClip listed in m_Animations ?? new AnimationClip[0])
                    if (listed != null && listed.name == name)
                    {
                        m_States.Add(new AnimationState(listed, name));
                        return m_States[m_States.Count - 1];
                    }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState existing = this[newName];
            if (existing != null)
                m_States.Remove(existing);
            m_States.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.IsRunning;
        }

        public bool Play()
        {
            if (m_Clip == null)
                return false;
            if (this[m_Clip.name] == null || this[m_Clip.name].clip != m_Clip)
                AddClip(m_Clip, m_Clip.name);
            return Play(m_Clip.name);
        }

        // Stops the other states; a state that is already playing goes on without rewinding.
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null || !isActiveAndEnabled)
            {
                if (target == null)
                    Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState state in m_States)
                if (state != target)
                    state.Stop();
            if (!target.IsRunning)
                target.Start(Time.time);
            return true;
        }

        // Starts the named state once every state playing now has reached its end.
        public AnimationState PlayQueued(string animation)
        {
            AnimationState target = this[animation];
            if (target == null || !isActiveAndEnabled)
                return null;
            float start = Time.time;
            foreach (AnimationState state in m_States)
                if (state != target && state.IsRunning)
                    start = Mathf.Max(start, state.EndTime);
            target.Start(start);
            return target;
        }

        public void Stop()
        {
            foreach (AnimationState state in m_States)
                state.Stop();
        }

        public IEnumerator GetEnumerator()
        {
            return m_States.GetEnumerator();
        }
    }
}
