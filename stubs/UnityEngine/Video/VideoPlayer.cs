// Stand-in for UnityEngine.Video.VideoPlayer and its enums (Unity engine); plays nothing.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly,
    }

    public enum VideoAspectRatio
    {
        NoScaling,
        FitVertically,
        FitHorizontally,
        FitInside,
        FitOutside,
        Stretch,
    }

    public enum VideoSource
    {
        VideoClip,
        Url,
    }

    /// <summary>
    /// Keeps what is set on it and plays nothing. Playback runs on frame starts
    /// (EngineHost.FrameStarting): each frame start a playing, enabled and active player advances
    /// its time by 1/60 s; once the time reaches the clip's length (a url plays as zero length) it
    /// reaches its end: a looping player starts over, any other stops (isPlaying false), and then
    /// loopPointReached is raised. A zero-length placeholder clip thus ends on the frame after
    /// Play(). Prepare() makes isPrepared true on the next frame start; Play() at once.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        const double FrameTime = 1.0 / 60.0;

        static readonly List<VideoPlayer> running = new List<VideoPlayer>();

        static VideoPlayer()
        {
            EngineHost.FrameStarting += Advance;
        }

        VideoClip m_Clip;
        string m_Url;
        bool preparing;
        readonly Dictionary<ushort, float> audioVolumes = new Dictionary<ushort, float>();

        public event EventHandler loopPointReached;

        public VideoSource source { get; set; }

        public VideoClip clip
        {
            get => m_Clip;
            set
            {
                m_Clip = value;
                time = 0;
            }
        }

        public string url
        {
            get => m_Url;
            set
            {
                m_Url = value;
                time = 0;
            }
        }

        public VideoRenderMode renderMode { get; set; }

        public VideoAspectRatio aspectRatio { get; set; }

        public Camera targetCamera { get; set; }

        public RenderTexture targetTexture { get; set; }

        public bool isLooping { get; set; }

        public bool isPlaying { get; private set; }

        public bool isPrepared { get; private set; }

        /// <summary>Seconds played of the current clip.</summary>
        public double time { get; private set; }

        bool HasSource => source == VideoSource.Url ? !string.IsNullOrEmpty(m_Url) : m_Clip != null;

        double Length => source == VideoSource.VideoClip && m_Clip != null ? m_Clip.length : 0;

        public void Prepare()
        {
            if (!HasSource)
                return;
            preparing = true;
            Track();
        }

        public void Play()
        {
            if (!HasSource)
                return;
            isPrepared = true;
            preparing = false;
            isPlaying = true;
            Track();
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            preparing = false;
            time = 0;
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
            audioVolumes[trackIndex] = volume;
        }

        void Track()
        {
            if (!running.Contains(this))
                running.Add(this);
        }

        static void Advance()
        {
            foreach (var vp in running.ToArray())
            {
                if (vp == null)
                {
                    running.Remove(vp);
                    continue;
                }
                if (!vp.enabled || !vp.gameObject.activeInHierarchy)
                    continue;
                if (vp.preparing)
                {
                    vp.preparing = false;
                    vp.isPrepared = true;
                }
                if (!vp.isPlaying)
                    continue;
                vp.time += FrameTime;
                if (vp.time < vp.Length)
                    continue;
                vp.time = 0;
                if (!vp.isLooping)
                {
                    vp.isPlaying = false;
                    vp.isPrepared = false;
                }
                try
                {
                    vp.loopPointReached?.Invoke(vp);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
