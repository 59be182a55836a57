// Stand-in for Unity's ParticleSystem (UnityEngine): play state and main-module settings as data, no particles.
namespace UnityEngine {
    public class ParticleSystem : Component {
        public struct MinMaxGradient {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }

        // Shared with a field-by-field copy until either side writes; owner says whose they are.
        internal class Settings {
            public ParticleSystem owner;
            public MinMaxGradient startColor = Color.white;
            public Settings Copy(ParticleSystem o) { Settings s = (Settings)MemberwiseClone(); s.owner = o; return s; }
        }

        // Writes go straight to the system, as in Unity.
        public struct MainModule {
            internal Settings s;
            public MinMaxGradient startColor { get { return s.startColor; } set { s.startColor = value; } }
        }

        Settings settings = new Settings();
        bool playing;

        Settings S => settings.owner == this ? settings : settings = settings.Copy(this);
        public MainModule main => new MainModule { s = S };

        public bool isPlaying => playing;

        public void Play(bool withChildren = true) {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.playing = true;
        }
        public void Stop(bool withChildren = true) {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.playing = false;
        }
    }
}
