/*
 * Plays music one segment at a time through a coroutine on the attached AudioSource. Each pass
 * plays the queued segment to its end, so a segment repeats until SetNextSegmentIndex queues
 * another. PlayMusic and Stop first cancel every coroutine, so new music ends a fade and stopping
 * ends the segment loop.
 */
using System.Collections;
using UnityEngine;
using Framework.Utils;

namespace Framework.Audio
{
    /// <summary>
    /// Plays an InteractiveMusic: the current segment loops, and a queued segment starts when the
    /// current one ends. Stop fades out over the given time.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class MusicPlayer : MonoSingleton<MusicPlayer>
    {
        private InteractiveMusic music;
        private int nextSegmentIndex;
        private AudioSource source;

        public int currentSegmentIndex { get; private set; }

        private AudioSource Source
        {
            get
            {
                if (source == null)
                    source = GetComponent<AudioSource>();
                return source;
            }
        }

        public void PlayMusic(InteractiveMusic music)
        {
            StopAllCoroutines();
            this.music = music;
            currentSegmentIndex = nextSegmentIndex = 0;
            if (music != null && music.segments.Count > 0)
                StartCoroutine(PlaySegments());
        }

        /// <summary>
        /// The index is clamped to the segments the music has.
        /// </summary>
        public void SetNextSegmentIndex(int index)
        {
            if (music != null)
                nextSegmentIndex = Mathf.Clamp(index, 0, music.segments.Count - 1);
        }

        public void Stop(float fadeOutTime)
        {
            StopAllCoroutines();
            if (isActiveAndEnabled && fadeOutTime > 0)
                StartCoroutine(FadeOut(fadeOutTime));
            else
                Source.Stop();
        }

        private IEnumerator PlaySegments()
        {
            while (true)
            {
                currentSegmentIndex = nextSegmentIndex;
                // Volume is reset on every pass because an earlier fade-out leaves it lowered.
                Source.volume = 1;
                Source.clip = music.segments[currentSegmentIndex];
                Source.Play();
                // Waits the clip's length, but at least 0.1 s: a 12.5 s clip waits 12.5 s, a 0.05
                // s clip waits 0.1 s, and a missing clip waits 1 s.
                yield return new WaitForSeconds(Source.clip != null ? Mathf.Max(Source.clip.length, 0.1f) : 1);
            }
        }

        private IEnumerator FadeOut(float time)
        {
            float startVolume = Source.volume;
            for (float t = 0; t < time; t += Time.unscaledDeltaTime)
            {
                // The fade is linear over unscaled time, so it also runs while the game is paused:
                // starting from volume 1 over 2 s, the volume is 0.75 at 0.5 s.
                Source.volume = Mathf.Lerp(startVolume, 0, t / time);
                yield return null;
            }
            Source.Stop();
        }
    }
}
