// Stand-in for the Unity engine: audio source, clip and listener. No sound is played; the play state is held.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
    }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        // a clip that is not looped ends after its length; the stand-in's clock is Time.time
        private float m_End;
        public bool isPlaying => m_Playing && clip != null && (loop || Time.time < m_End);
        public void Play() { m_Playing = true; time = 0f; m_End = Time.time + (clip != null ? clip.length / System.Math.Max(System.Math.Abs(pitch), 0.01f) : 0f); }
        public void Play(ulong delay) { Play(); m_End += delay / 44100f; }
        public void PlayDelayed(float delay) { Play(); m_End += delay; }
        public void Stop() { m_Playing = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
namespace UnityEngine.Audio
{
    // the code names this namespace only
    public class AudioMixer : Object { }
}
