/*
 * Holds the player's audio and notification settings and persists them in PlayerPrefs. Mute is
 * applied only in the volume getters, so the stored volumes survive it and Save writes the unmuted
 * values; Mute itself is never saved. A volume setter fires its change event only when the value
 * differs, while the Enabled setters also save.
 */
using UnityEngine;

public static class Options
{
    private const string MusicVolumePrefsKey = "OptionsMusicVol";
    private const string SoundVolumePrefsKey = "OptionsSoundVol";
    private const string NotificationPrefsKey = "NotifEnabled";

    private const float DefaultMusicVolume = 1f;
    private const float DefaultSoundVolume = 1f;
    private const bool DefaultNotifications = true;

    private static bool mute;

    public static event EventExtensions.EventDelegate MusicVolumeChangedEvent;
    public static event EventExtensions.EventDelegate SoundVolumeChangedEvent;

    private static float musicVolume = DefaultMusicVolume;
    private static float soundVolume = DefaultSoundVolume;
    private static bool notificationsEnabled = DefaultNotifications;

    public static bool Mute
    {
        get
        {
            return mute;
        }
        set
        {
            mute = value;

            // Both events fire on every set, even when mute keeps its value, because what the
            // volume getters return depends on mute.
            MusicVolumeChangedEvent.Fire();
            SoundVolumeChangedEvent.Fire();
        }
    }

    public static float MusicVolume
    {
        get
        {
            return mute ? 0f : musicVolume;
        }
        set
        {
            if (musicVolume != value)
            {
                musicVolume = value;

                MusicVolumeChangedEvent.Fire();
            }
        }
    }

    public static bool MusicEnabled
    {
        get
        {
            // Reads through the muted getter, so it reports false while Mute is on even if the
            // stored volume is above zero.
            return !Mathf.Approximately(MusicVolume, 0f);
        }
        set
        {
            // Turning it on restores the default full volume, not any earlier level.
            MusicVolume = value ? DefaultMusicVolume : 0f;

            Save();
        }
    }

    public static float SoundVolume
    {
        get
        {
            return mute ? 0f : soundVolume;
        }
        set
        {
            if (soundVolume != value)
            {
                soundVolume = value;

                SoundVolumeChangedEvent.Fire();
            }
        }
    }

    public static bool SoundEnabled
    {
        get
        {
            return !Mathf.Approximately(SoundVolume, 0f);
        }
        set
        {
            SoundVolume = value ? DefaultSoundVolume : 0f;

            Save();
        }
    }

    public static bool NotificationsEnabled
    {
        get
        {
            return notificationsEnabled;
        }
        set
        {
            notificationsEnabled = value;

            Save();
        }
    }

    public static void Save()
    {
        PlayerPrefs.SetFloat(MusicVolumePrefsKey, musicVolume);
        PlayerPrefs.SetFloat(SoundVolumePrefsKey, soundVolume);
        PlayerPrefs.SetInt(NotificationPrefsKey, notificationsEnabled.ToBit());

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Restores the defaults without firing the change events or saving.
    /// </summary>
    public static void Reset()
    {
        musicVolume = DefaultMusicVolume;
        soundVolume = DefaultSoundVolume;
        notificationsEnabled = DefaultNotifications;
    }

    public static void Load()
    {
        try
        {
            // Missing keys fall back to the defaults and stored volumes are clamped into 0..1; any
            // exception puts all three settings back to their defaults through Reset.
            musicVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(MusicVolumePrefsKey, DefaultMusicVolume));
            soundVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(SoundVolumePrefsKey, DefaultSoundVolume));
            notificationsEnabled = PlayerPrefs.GetInt(NotificationPrefsKey, DefaultNotifications.ToBit()) == 1;
        }
        catch (System.Exception)
        {
            Reset();
        }
    }
}
