// Stand-ins for UnityEngine.AudioClip, AudioSource and AudioListener (Unity's engine is absent): no sound is made;
// a clip is a blank placeholder with a length, and a source is playing until that length has passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt, pausedAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public float time
        {
            // In this stub the time keeps growing past the clip's end and does not wrap when
            // looping, while Unity's time stays within the clip.
            get { return pausedAt >= 0f ? pausedAt : playing ? (Time.unscaledTime - startedAt) * pitch : 0f; }
            set { startedAt = Time.unscaledTime - value / (pitch == 0f ? 1f : pitch); }
        }

        public bool isPlaying
        {
            get { return playing && pausedAt < 0f && clip != null && (loop || time < clip.length); }
        }

        public void Play()
        {
            playing = true;
            pausedAt = -1f;
            startedAt = Time.unscaledTime;
        }

        public void Stop() { playing = false; pausedAt = -1f; }

        public void Pause()
        {
            if (playing && pausedAt < 0f) pausedAt = time;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && clip != null && !playing) Play();
        }
    }

    public class AudioLowPassFilter : Behaviour { }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
