// Stand-in for Unity's UnityEngine.Video.VideoPlayer and VideoClip: nothing is decoded. Prepare makes the player prepared on a
// later frame (with a blank texture of the clip's size; a player without a clip stays unprepared); while playing, time advances
// with Time.deltaTime each frame until the clip's length. A clip is a blank placeholder, 1920x1080 and 10 seconds long.
using System;
using System.Linq;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        [SerializeField] uint m_Width = 1920;
        [SerializeField] uint m_Height = 1080;
        [SerializeField] double m_Length = 10.0;

        public uint width { get { return m_Width; } }
        public uint height { get { return m_Height; } }
        public double length { get { return m_Length; } }
    }

    public sealed class VideoPlayer : Behaviour
    {
        [SerializeField] VideoClip m_VideoClip;
        [NonSerialized] bool preparing, prepared, playing;
        [NonSerialized] int prepareFrame;
        [NonSerialized] double m_Time;
        [NonSerialized] RenderTexture m_Texture;

        static VideoPlayer() { Engine.FrameStarted += AdvanceAll; }

        public VideoClip clip
        {
            get { return m_VideoClip; }
            set
            {
                if (value == m_VideoClip) return;
                Stop();
                m_VideoClip = value;
            }
        }

        public bool isPrepared { get { return prepared; } }
        public bool isPlaying { get { return playing; } }
        public double time { get { return m_Time; } set { m_Time = value; } }
        public double length { get { return m_VideoClip != null ? m_VideoClip.length : 0.0; } }

        /// <summary>The frames' target: null until prepared.</summary>
        public Texture texture { get { return m_Texture; } }

        public void Prepare()
        {
            if (prepared || preparing) return;
            preparing = true;
            prepareFrame = Time.frameCount;
        }

        /// <summary>Prepares first if needed; time runs once prepared.</summary>
        public void Play()
        {
            Prepare();
            playing = true;
        }

        public void Pause() { playing = false; }

        public void Stop()
        {
            playing = preparing = prepared = false;
            m_Time = 0.0;
            m_Texture = null;
        }

        static void AdvanceAll()
        {
            foreach (VideoPlayer player in Engine.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components)
                .OfType<VideoPlayer>().ToList())
                if (player.enabled && !player.destroyed) player.Advance();
        }

        void Advance()
        {
            if (preparing)
            {
                if (Time.frameCount <= prepareFrame || m_VideoClip == null) return;
                preparing = false;
                prepared = true;
                m_Texture = new RenderTexture((int)m_VideoClip.width, (int)m_VideoClip.height, 0) { name = m_VideoClip.name };
                return;
            }
            if (!playing || !prepared) return;
            m_Time += Time.deltaTime;
            if (m_Time >= length)
            {
                m_Time = length;
                playing = false;
            }
        }
    }
}
