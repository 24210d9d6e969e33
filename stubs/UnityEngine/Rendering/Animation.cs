// Stand-in for Unity's legacy UnityEngine.Animation, AnimationState and AnimationClip, and the Animator: nothing moves; the
// Animation keeps a state per name (made on first use; a state lasts as long as the clip of its name, else one second) and
// CrossFade or Play switches to one at once; the Animator keeps the last trigger set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public float length { get { return m_Length; } }
    }

    public sealed class AnimationState
    {
        public string name { get; set; }
        public float length { get; internal set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public bool enabled { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [NonSerialized] readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state = states.FirstOrDefault(s => s.name == name);
                if (state == null)
                {
                    state = new AnimationState { name = name, length = m_Animation != null && m_Animation.name == name ? m_Animation.length : 1f };
                    states.Add(state);
                }
                return state;
            }
        }

        public bool Play() { return m_Animation != null && Play(m_Animation.name); }

        public bool Play(string animation)
        {
            CrossFade(animation, 0f);
            return true;
        }

        /// <summary>Switches at once: the named state is enabled with full weight, every other one stops.</summary>
        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState target = this[animation];
            foreach (AnimationState state in states)
            {
                state.enabled = state == target;
                state.weight = state == target ? 1f : 0f;
            }
        }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }

    public class Animator : Behaviour
    {
        /// <summary>Host-facing (tests read it): the name last given to SetTrigger.</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) { LastTrigger = name; }
    }
}
