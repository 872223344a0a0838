// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode: clips hold no curves, but states
// keep Unity's playback state (enabled, weight, speed, time) and their time advances with the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        /// <summary>
        /// Unity's WrapMode also has Clamp, equal to Once, which this stub leaves out.
        /// </summary>
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        private float m_length;

        /// <summary>
        /// Settable here because there are no curves to measure; Unity's AnimationClip.length is
        /// read-only and comes from the clip itself.
        /// </summary>
        public float length { get { return m_length; } set { m_length = value; } }
    }

    public class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            speed = 1f;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; }
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }

        internal void advance(float delta_time)
        {
            time += delta_time * speed;
            if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong)
            {
                return;
            }
            // Every mode other than Loop, PingPong and ClampForever, Default included, stops and
            // rewinds the state at the end, as Unity's Once does; Unity instead reads Default from
            // a wrap mode set higher up, which neither this clip nor this component has.
            if (wrapMode == WrapMode.ClampForever)
            {
                time = Mathf.Clamp(time, 0f, length);
            }
            else if ((speed > 0f && time >= length) || (speed < 0f && time <= 0f))
            {
                enabled = false;
                time = 0f;
            }
        }
    }

    /// <summary>
    /// No clip plays on its own here, whereas Unity's Animation, with playAutomatically on as it is
    /// by default, starts its default clip when the object starts.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private static readonly List<Animation> s_all = new List<Animation>();

        private AnimationClip m_clip;
        [NonSerialized] private List<AnimationState> m_states;

        static Animation()
        {
            PlayerLoop.FrameUpdate += update_all;
        }

        public Animation()
        {
            s_all.Add(this);
        }

        public AnimationClip clip
        {
            get { return m_clip; }
            // States come only from clips set here: one made on first use from the current clip,
            // then one for each new name set afterwards, so a clip that is set and then replaced
            // before any lookup never gets a state. Unity builds its states from the component's
            // serialized animation list and from AddClip, which this stub does not have.
            set
            {
                m_clip = value;
                if (m_states != null && value != null && this[value.name] == null)
                {
                    m_states.Add(new AnimationState(value, value.name));
                }
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in States)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in States)
                {
                    if (state.name == name)
                    {
                        return state;
                    }
                }
                return null;
            }
        }

        // The state is made from the clip on first use, so a copy made by Instantiate gets a state of its own.
        private List<AnimationState> States
        {
            get
            {
                if (m_states == null)
                {
                    m_states = new List<AnimationState>();
                    if (m_clip != null)
                    {
                        m_states.Add(new AnimationState(m_clip, m_clip.name));
                    }
                }
                return m_states;
            }
        }

        public IEnumerator GetEnumerator() { return States.GetEnumerator(); }

        public bool Play() { return m_clip != null && Play(m_clip.name); }

        // Unity's Play stops the other states and does not rewind a state that is already playing.
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                return false;
            }
            // With no layers here, every other state is stopped and rewound; Unity's default
            // PlayMode.StopSameLayer stops only the states on the target's layer.
            foreach (AnimationState state in States)
            {
                if (state != target)
                {
                    state.enabled = false;
                    state.time = 0f;
                }
            }
            target.enabled = true;
            target.weight = 1f;
            return true;
        }

        /// <summary>
        /// The weight jumps to targetWeight at once and fadeLength is ignored; Unity moves the
        /// weight there over fadeLength seconds.
        /// </summary>
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState state = this[animation];
            if (state != null)
            {
                state.enabled = true;
                state.weight = targetWeight;
            }
        }

        public void Stop()
        {
            foreach (AnimationState state in States)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState state in States)
            {
                state.time = 0f;
            }
        }

        // Clips hold no curves here, so there is nothing to apply to the transforms.
        public void Sample() { }

        private static void update_all()
        {
            s_all.RemoveAll(x => x == null);
            foreach (Animation animation in s_all)
            {
                if (animation.m_states != null && animation.enabled && !animation.gameObject.m_asset && animation.gameObject.activeInHierarchy)
                {
                    foreach (AnimationState state in animation.m_states)
                    {
                        if (state.enabled)
                        {
                            state.advance(Time.deltaTime);
                        }
                    }
                }
            }
        }
    }
}
