// Part of the stand-in for the Unity engine: AudioClip and AudioSource (play state and position kept, no sound made).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Host-facing: Unity's length is read-only; here the host sets it (seconds).
        public float length { get; set; }
    }

    // The play position is worked out when read, from the real time that passed since the last
    // change (Time.unscaledTime), so paused spans do not count and a clip that is not looped
    // stops once its length has played.
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Loop;
        private float m_Pitch = 1f;
        private float m_Volume = 1f;

        private bool m_Started;     // playing or paused
        private bool m_Paused;
        private float m_Position;   // seconds into the clip at m_Mark
        private float m_Mark;       // Time.unscaledTime of the last update

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if ((object)value == (object)m_Clip)
                    return;
                // Changing the clip stops the one that was playing.
                Stop();
                m_Clip = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return m_Started && !m_Paused;
            }
        }

        public bool loop
        {
            get { return m_Loop; }
            set
            {
                Advance();
                m_Loop = value;
            }
        }

        // Playback speed: the position moves at pitch seconds a second.
        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Advance();
                m_Pitch = value;
            }
        }

        // Position in the clip; 0 when stopped or finished.
        public float time
        {
            get
            {
                Advance();
                return m_Position;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Math.Clamp(value, 0f, 1f); }
        }

        public void Play()
        {
            Advance();
            if (m_Clip == null || !IsActive())
                return;
            m_Started = true;
            m_Paused = false;
            m_Position = 0f;
        }

        public void Stop()
        {
            m_Started = false;
            m_Paused = false;
            m_Position = 0f;
            m_Mark = Time.unscaledTime;
        }

        public void Pause()
        {
            Advance();
            if (m_Started)
                m_Paused = true;
        }

        public void UnPause()
        {
            Advance();
            m_Paused = false;
        }

        private void Advance()
        {
            float now = Time.unscaledTime;
            if (m_Started)
            {
                // A source that was disabled, or whose object was deactivated, has stopped.
                if (m_Clip == null || !IsActive())
                {
                    Stop();
                    return;
                }
                if (!m_Paused)
                    m_Position += (now - m_Mark) * Math.Abs(m_Pitch);
                float length = m_Clip.length;
                if (m_Position >= length)
                {
                    if (m_Loop)
                        m_Position = length > 0f ? m_Position % length : 0f;
                    else
                    {
                        Stop();
                        return;
                    }
                }
            }
            m_Mark = now;
        }

        private bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}
