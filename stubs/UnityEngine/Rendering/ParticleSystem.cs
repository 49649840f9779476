// Stand-in for UnityEngine.ParticleSystem (Unity engine, not served by any registry): a played system runs for
// main.duration plus its particles' lifetime (for ever when looping), read lazily from Time.time; particles sent
// out by Emit live for startLifetime. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private float m_StartLifetime = 5f;
        private Color m_StartColor = Color.white;
        private bool m_Playing;
        private float m_PlayStartTime;
        // When each particle sent out by Emit dies.
        private readonly List<float> m_EmittedDeathTimes = new List<float>();

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = Mathf.Max(0.05f, value); }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }
        }

        public struct EmitParams
        {
            private Vector3 m_Position;
            private Color32 m_StartColor;

            public Vector3 position
            {
                get { return m_Position; }
                set { m_Position = value; }
            }

            public Color32 startColor
            {
                get { return m_StartColor; }
                set { m_StartColor = value; }
            }
        }

        public MainModule main { get { return new MainModule(this); } }

        public float startLifetime
        {
            get { return m_StartLifetime; }
            set { m_StartLifetime = value; }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public bool isPlaying
        {
            get { return m_Playing && (m_Loop || Time.time - m_PlayStartTime < m_Duration + m_StartLifetime); }
        }

        public bool isStopped
        {
            get { return !isPlaying && LiveEmittedCount() == 0; }
        }

        public void Play()
        {
            Play(true);
        }

        // A system that is still playing goes on; a stopped or finished one starts again from the beginning.
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.isPlaying)
                {
                    system.m_Playing = true;
                    system.m_PlayStartTime = Time.time;
                }
            }
        }

        // Stops sending out particles; those already out live on until their lifetime ends.
        public void Stop()
        {
            foreach (ParticleSystem system in Systems(true))
                system.m_Playing = false;
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.m_EmittedDeathTimes.Clear();
        }

        public void Emit(EmitParams emitParams, int count)
        {
            float death = Time.time + m_StartLifetime;
            for (int i = 0; i < count; i++)
                m_EmittedDeathTimes.Add(death);
        }

        private int LiveEmittedCount()
        {
            float now = Time.time;
            m_EmittedDeathTimes.RemoveAll(death => death <= now);
            return m_EmittedDeathTimes.Count;
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren || (object)gameObject == null)
                return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
