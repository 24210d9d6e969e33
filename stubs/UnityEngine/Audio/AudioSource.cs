// Stand-in for Unity's UnityEngine.AudioSource and AudioListener: there is no sound; a source keeps its clip and settings, and
// it plays on the frame clock (Time.time): from Play (or PlayDelayed, counting the delay) until the clip's length has passed,
// for ever if it loops; a one-shot plays for its clip's length.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [NonSerialized] bool playing;
        [NonSerialized] float startTime;
        [NonSerialized] float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool isPlaying
        {
            get
            {
                bool main = playing && m_audioClip != null && (m_Loop || Time.time < startTime + m_audioClip.length);
                return main || Time.time < oneShotEnd;
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
