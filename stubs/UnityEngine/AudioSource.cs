// Stand-in for Unity's AudioSource and AudioClip (UnityEngine): playback state on unscaled time, no sound.
namespace UnityEngine {
    public class AudioClip : Object {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour {
        float startedAt;
        bool playing;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;

        // A clip that does not loop ends after its length divided by the pitch.
        public bool isPlaying => playing && clip != null && (loop || (Time.unscaledTime - startedAt) * System.Math.Abs(pitch) < clip.length);

        public void Play() {
            if (!isActiveAndEnabled) return;
            playing = true;
            startedAt = Time.unscaledTime;
        }
        public void Stop() { playing = false; }
    }
}
