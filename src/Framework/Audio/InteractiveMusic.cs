using System.Collections.Generic;
using UnityEngine;

namespace Framework.Audio
{
    /// <summary>
    /// A piece of music in segments of rising intensity; MusicPlayer loops a segment until the next
    /// one is queued.
    /// </summary>
    public class InteractiveMusic : ScriptableObject
    {
        public List<AudioClip> segments = new List<AudioClip>();
    }
}
