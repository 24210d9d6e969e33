using UnityEngine;

namespace Framework.Utils
{
    public static class AudioSourceExtensions
    {
        /// <summary>
        /// Plays a clip on the source, in place of its own.
        /// </summary>
        public static void Play(this AudioSource source, AudioClip clip)
        {
            source.clip = clip;
            source.Play();
        }
    }
}
