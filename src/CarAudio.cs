using UnityEngine;

/// <summary>
/// A car's sounds: the engine loop pitched by RPM, and one-shot effects (shift, exhaust,
/// wheelspin, nitro by its upgrade level, siren) on their own source, all at the sound volume.
/// </summary>
public class CarAudio : MonoBehaviour {
    public AudioSource engine;
    public AudioSource effects;
    public AudioSource siren;

    public AudioClip gearShiftClip;
    public AudioClip exhaustClip;
    public AudioClip wheelspinClip;
    public AudioClip[] nitroClips;

    public float minPitch = 0.5f;
    public float maxPitch = 2f;

    private AudioClip nitroClip;
    private float maxRPM;

    public void Init(int nitroLevel, int volume) {
        maxRPM = gameObject.GetComponentInParent<CarHolder>().simCar.MaxRPM;
        nitroClip = nitroClips[Mathf.Clamp(nitroLevel, 0, nitroClips.Length - 1)];
        engine.volume = effects.volume = siren.volume = volume * Options.SoundVolume;
        engine.loop = true;
        engine.Play();
    }

    public void SpawnSiren() {
        siren.loop = true;
        siren.Play();
    }

    public void SetRPM(float rpm) {
        engine.pitch = Mathf.Lerp(minPitch, maxPitch, rpm / maxRPM);
    }

    public void StartNitro() { PlayEffect(nitroClip); }
    public void PlayWheelspin2() { PlayEffect(wheelspinClip); }
    public void PlayGearShift() { PlayEffect(gearShiftClip); }
    public void PlayExhaust() { PlayEffect(exhaustClip); }

    private void PlayEffect(AudioClip clip) {
        effects.clip = clip;
        effects.Play();
    }
}
