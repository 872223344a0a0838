// Stand-in for Unity's ParticleSystem: no particles, only the playback state; time advances with the frames and a
// system that does not loop stops playing after its duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> s_playing = new List<ParticleSystem>();

        private float m_duration = 5f;
        private bool m_loop = true;
        private bool m_emission = true;
        private Color m_start_color = Color.white;
        private float m_start_delay;
        private float m_start_lifetime = 5f;
        [NonSerialized] private bool m_playing;

        static ParticleSystem()
        {
            PlayerLoop.FrameUpdate += update_all;
        }

        public float duration { get { return m_duration; } set { m_duration = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool enableEmission { get { return m_emission; } set { m_emission = value; } }
        public Color startColor { get { return m_start_color; } set { m_start_color = value; } }
        /// <summary>
        /// The delay is stored but never read, so playback time starts advancing at once; Unity
        /// waits startDelay before emitting.
        /// </summary>
        public float startDelay { get { return m_start_delay; } set { m_start_delay = value; } }
        public float startLifetime { get { return m_start_lifetime; } set { m_start_lifetime = value; } }
        public float time { get; set; }
        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing; } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in with_children(withChildren))
            {
                if (!system.m_playing)
                {
                    system.m_playing = true;
                    s_playing.Add(system);
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in with_children(withChildren))
            {
                system.m_playing = false;
                system.time = 0f;
            }
        }

        /// <summary>
        /// Empty because no particles are kept; in Unity, Clear removes the particles already
        /// emitted.
        /// </summary>
        public void Clear(bool withChildren = true) { }

        private ParticleSystem[] with_children(bool with_children)
        {
            return with_children ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }

        private static void update_all()
        {
            s_playing.RemoveAll(x => x == null || !x.m_playing);
            foreach (ParticleSystem system in s_playing)
            {
                if (!system.gameObject.activeInHierarchy)
                {
                    continue;
                }
                system.time += Time.deltaTime;
                if (system.time >= system.m_duration)
                {
                    if (system.m_loop && system.m_duration > 0f)
                    {
                        system.time %= system.m_duration;
                    }
                    else
                    {
                        system.m_playing = false;
                        system.time = 0f;
                    }
                }
            }
        }
    }
}
