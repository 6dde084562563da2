// Stand-in for the Unity engine: UnityEngine.Video. Nothing is decoded: a prepared player plays for the clip's length
// (none for a URL), hands out one texture while it plays and raises loopPointReached when it reaches the end.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
        public uint width { get; set; }
        public uint height { get; set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
#pragma warning disable CS0067 // nothing is decoded here, so no error is raised
        public event ErrorEventHandler errorReceived;
#pragma warning restore CS0067

        private bool m_Playing, m_EndSent;
        private float m_Start;
        private Texture m_Frame;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPrepared { get; private set; }
        public RenderTexture targetTexture { get; set; }
        public double length => source == VideoSource.VideoClip && clip != null ? clip.length : 0.0;
        public double time
        {
            get { CheckEnd(); return m_Playing ? Elapsed() : 0.0; }
            set { if (m_Playing) m_Start = Time.time - (float)value; }
        }
        public bool isPlaying { get { CheckEnd(); return m_Playing; } }
        public Texture texture => m_Playing ? (targetTexture != null ? targetTexture : m_Frame ??= new Texture { name = url ?? clip?.name }) : null;

        public void Prepare() { isPrepared = true; }
        public void Play()
        {
            isPrepared = true;
            m_Playing = true; m_EndSent = false; m_Start = Time.time;
        }
        public void Pause() { }
        public void Stop() { m_Playing = false; isPrepared = false; }

        private double Elapsed() { double t = Time.time - m_Start; return isLooping && length > 0 ? t % length : t; }
        // a clip that is not looped stops at its end; looped, it raises the event once per pass
        private void CheckEnd()
        {
            if (!m_Playing || Time.time - m_Start < length) return;
            if (isLooping) { if (length > 0) { m_Start += (float)length; loopPointReached?.Invoke(this); } return; }
            m_Playing = false;
            if (!m_EndSent) { m_EndSent = true; loopPointReached?.Invoke(this); }
        }
    }
}
