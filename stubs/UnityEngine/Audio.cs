// Stand-in for Unity's AudioSource and AudioClip: no sound, only the playback state; a playing source's time
// advances with the frames and a source that does not loop stops at the end of its clip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float m_length;

        public float length { get { return m_length; } set { m_length = value; } }
    }

    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> s_playing = new List<AudioSource>();

        private AudioClip m_clip;
        private bool m_loop;
        private bool m_mute;
        private float m_volume = 1f;
        private bool m_play_on_awake = true;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_paused;

        static AudioSource()
        {
            PlayerLoop.FrameUpdate += update_all;
        }

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool mute { get { return m_mute; } set { m_mute = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        /// <summary>
        /// playOnAwake is only stored in this stub: nothing starts the source when it is enabled,
        /// whereas Unity plays the clip then if this is true.
        /// </summary>
        public bool playOnAwake { get { return m_play_on_awake; } set { m_play_on_awake = value; } }
        public float time { get; set; }
        public bool isPlaying { get { return m_playing; } }

        // As in Unity, Play resumes a paused source and restarts any other.
        public void Play()
        {
            if (!m_paused)
            {
                time = 0f;
            }
            m_paused = false;
            if (!m_playing)
            {
                m_playing = true;
                s_playing.Add(this);
            }
        }

        public void Pause()
        {
            m_paused = m_playing;
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            time = 0f;
        }

        private static void update_all()
        {
            s_playing.RemoveAll(x => x == null || !x.m_playing);
            foreach (AudioSource source in s_playing)
            {
                // A disabled source or inactive object only freezes its time here and keeps
                // isPlaying true; Unity stops the sound when the source is disabled.
                if (!source.enabled || !source.gameObject.activeInHierarchy)
                {
                    continue;
                }
                float length = source.m_clip == null ? 0f : source.m_clip.length;
                source.time += Time.unscaledDeltaTime;
                if (source.time >= length)
                {
                    if (source.m_loop && length > 0f)
                    {
                        source.time %= length;
                    }
                    else
                    {
                        source.Stop();
                    }
                }
            }
        }
    }
}
