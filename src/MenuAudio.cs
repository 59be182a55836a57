/*
 * Plays the menu's two sounds through one AudioSource. The last instance to wake up is the one the
 * static instance points to.
 */
using UnityEngine;

public class MenuAudio : MonoBehaviour {
    public static MenuAudio instance;

    public AudioSource source;
    public AudioClip gratification;
    public AudioClip swish;

    void Awake() {
        instance = this;
    }

    public void PlayGratification() {
        Play(gratification);
    }

    public void PlaySwish() {
        Play(swish);
    }

    /// <summary>
    /// Both clips share this source, so starting one cuts off whichever is playing.
    /// </summary>
    private void Play(AudioClip clip) {
        source.clip = clip;
        source.Play();
    }
}
