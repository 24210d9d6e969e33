// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup: an output that an AudioSource names; there is no mixing.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
