/*
 * Loops the ambient clip from Resources on an AudioSource added at Awake. Its volume follows the
 * music volume through the options event and is first applied by Reset or a change. Reset restarts
 * the clip.
 */
using UnityEngine;

public class AmbientAudio : MonoSingleton<AmbientAudio> {
    public const string ClipPath = "Audio/Ambient";

    private AudioSource source;

    private void Awake() {
        source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(ClipPath);
        source.loop = true;
        Options.MusicVolumeChangedEvent += RefreshVolume;
    }

    private void OnDestroy() {
        Options.MusicVolumeChangedEvent -= RefreshVolume;
    }

    private void RefreshVolume() {
        source.volume = Options.MusicVolume;
    }

    public void Reset() {
        RefreshVolume();
        source.Stop();
        source.Play();
    }
}
