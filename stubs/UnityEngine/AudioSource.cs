// Stand-in for Unity's AudioSource and AudioClip (UnityEngine): no sound; the settings are kept as data.
namespace UnityEngine {
    public class AudioClip : Object {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;

        public void Play() { }
        public void Stop() { }
    }
}
