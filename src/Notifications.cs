/*
 * Schedules local notifications for the game and stores the player's consent to receive them.
 * Instance spawns the component under PersistentAnchor on first use and runs Init, which loads
 * consent and the per-place asked flags, initializes the native layer only if consent was given,
 * records the launch notification id, clears pending notifications and hooks app lifecycle events.
 * Resuming the app cancels all pending notifications, while pausing or quitting queues the
 * reminder. CanAskForNotifs and MarkAskedForNotifs gate the consent prompt per place, and
 * CreateNotification maps a game id to a fixed notification id and icon before passing it to
 * SetNotification.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;

using MIVEFEN.Localization;

using System.Text;

public class Notifications : NotificationsBase<Notifications>
{
    public enum Place
    {
        Fuel,
        Daily,
        Upgrade,
        Car
    }

    #region Vars

    private static Notifications instance;

    private const string PrefsKey = "Notifs";

    private const string DefaultChannelId = "defaultChannel";

    /// <summary>
    /// Static, so the loading and the event subscriptions in Init happen once per process even if
    /// Create runs again.
    /// </summary>
    private static bool initialized;

    #endregion

    private bool nativeLogsEnabled = true;

    public static Notifications Instance
    {
        get
        {
            if (!instance)
            {
                Create();
            }

            return instance;
        }
    }

    #region Got popup booleans

    public static bool AskedAboutNotifsFuel { get; private set; }
    public static bool AskedAboutNotifsDaily { get; private set; }
    public static bool AskedAboutNotifsUpgrade { get; private set; }
    public static bool AskedAboutNotifsCar { get; private set; }

    #endregion

    public static bool Allowed { get; private set; }

    public static bool AskedAboutNotifsThisSession { get; private set; }

    public static string LaunchNotifId { get; private set; }

    #region Init

    public static void Create()
    {
        instance = CreationHelper.SpawnScriptInstance<Notifications>(PersistentAnchor.Get());

        instance.Init();
    }

    private void Init()
    {
        if (!initialized)
        {
            // Loading user prefs
            Load();

            // Setup
            if (Allowed)
            {
                // Without stored consent the native side stays uninitialized here;
                // MarkAskedForNotifs initializes it later, when the player agrees.
                InitInternal(nativeLogsEnabled);
            }

            // Taken before CancelAllNotifications runs below.
            RefreshLaunchNotif();

            // Removing all previous notifs
            CancelAllNotifications();

            #region Subscribe to events

            AppStateEventDispatcher.WillResume += GameWillResume;
            AppStateEventDispatcher.WillPause += GameWillPause;
            AppStateEventDispatcher.WillQuit += GameWillQuit;

            #endregion

            initialized = true;
        }
    }

    /// <summary>
    /// Builds the single channel every notification is created with; CreateNotification looks it up
    /// again by DefaultChannelId.
    /// </summary>
    protected override void InitChannels()
    {
        var defaultChannel = new NotificationChannel(DefaultChannelId);
        defaultChannel.DisplayName = "Basic notifications";
        defaultChannel.Description = "All of the notifications";
        defaultChannel.Importance = NotificationChannel.ChannelImportance.Low;
        defaultChannel.VibrationEnabled = true;
        defaultChannel.SoundEnabled = false;

        channels = new List<NotificationChannel>()
        {
            defaultChannel,
        };
    }

    #endregion

    #region Events

    private void RefreshLaunchNotif()
    {
        LaunchNotifId = GetCurrentStartNotifIdString();
    }

    private void GameWillResume()
    {
        CancelAllNotifications();
    }

    private void GameWillPause()
    {
        SetStandardNotif();
    }

    private void GameWillQuit()
    {
        SetStandardNotif();
    }

    #endregion

    #region Standard notif

    private void SetStandardNotif()
    {
        if (Allowed)
        {
            // Po savaites apie zaidima
            string headerString = LocalizationManager.GetText("notif_reminder_1");
            string bodyString = LocalizationManager.GetText("notif_reminder_2");

            // Seven days from now, cut back to midnight, then moved to 17:00: a call at 10:30 on
            // any day fires at 17:00 seven days later, and so does a call at 23:00.
            DateTime tomorow = DateTime.Now.AddDays(7);
            tomorow = tomorow.Subtract(tomorow.TimeOfDay).AddHours(17);

            CreateNotification("reminder", tomorow, headerString, bodyString);
        }
    }

    #endregion

    #region Player prefs

    /// <summary>
    /// Records that the prompt was shown at this place and persists it. Consent only ever goes from
    /// false to true here; a refusal leaves Allowed unchanged, and the native layer is initialized
    /// at the moment consent is first given.
    /// </summary>
    public void MarkAskedForNotifs(Place place, bool allowed)
    {
        switch (place)
        {
            case Place.Fuel:
                AskedAboutNotifsFuel = true;
                break;
            case Place.Daily:
                AskedAboutNotifsDaily = true;
                break;
            case Place.Upgrade:
                AskedAboutNotifsUpgrade = true;
                break;
            case Place.Car:
                AskedAboutNotifsCar = true;
                break;
        }

        if (allowed && !Allowed)
        {
            Allowed = true;
            InitInternal(nativeLogsEnabled);
        }

        Save();
    }

    /// <summary>
    /// Not a pure query: a true result sets AskedAboutNotifsThisSession, so without consent at most
    /// one call per run returns true, and only for a place not yet asked. Once Allowed is true it
    /// always returns false, as it does for a place the switch does not list.
    /// </summary>
    public static bool CanAskForNotifs(Place place)
    {
        if (!Allowed)
        {
            if (AskedAboutNotifsThisSession)
            {
                return false;
            }

            switch (place)
            {
                case Place.Fuel:
                    if (!AskedAboutNotifsFuel)
                    {
                        AskedAboutNotifsThisSession = true;
                    }

                    return !AskedAboutNotifsFuel;
                case Place.Daily:
                    if (!AskedAboutNotifsDaily)
                    {
                        AskedAboutNotifsThisSession = true;
                    }

                    return !AskedAboutNotifsDaily;
                case Place.Upgrade:
                    if (!AskedAboutNotifsUpgrade)
                    {
                        AskedAboutNotifsThisSession = true;
                    }

                    return !AskedAboutNotifsUpgrade;
                case Place.Car:
                    if (!AskedAboutNotifsCar)
                    {
                        AskedAboutNotifsThisSession = true;
                    }

                    return !AskedAboutNotifsCar;
            }
        }

        return false;
    }

    #endregion

    #region Create notifs

    public void CreateNotification(string gameId, DateTime date, string title, string message)
    {
        // Both the stored consent and the player's option must be on; otherwise the call does
        // nothing.
        if (Allowed && Options.NotificationsEnabled)
        {
            // A game id matching none of the cases below keeps id 0 and the ic_notif icon, the
            // same id that dailyfailed uses.
            int notifId = 0;
            string icon = "ic_notif";

            // Ids beginning with upgnotif or carnotif fold into upgrade and car, so all of them
            // share id 5 or 6 and one icon.
            string testGameId;
            if (gameId.StartsWith("upgnotif"))
            {
                testGameId = "upgrade";
            }
            else if (gameId.StartsWith("carnotif"))
            {
                testGameId = "car";
            }
            else
            {
                testGameId = gameId;
            }

            if (testGameId.Equals("dailyfailed"))
            {
                notifId = 0;
                icon = "not_7days";
            }
            else if (testGameId.Equals("dailycompleted"))
            {
                notifId = 1;
                icon = "not_7days";
            }
            else if (testGameId.Equals("dailyreminder"))
            {
                notifId = 2;
                icon = "not_mostwanted";
            }
            else if (testGameId.Equals("fuelrefill"))
            {
                notifId = 3;
                icon = "not_fuel";
            }
            else if (testGameId.Equals("starterpack"))
            {
                notifId = 4;
                icon = "not_promo";
            }
            else if (testGameId.Equals("upgrade"))
            {
                notifId = 5;
                icon = "not_upgrades";
            }
            else if (testGameId.Equals("car"))
            {
                notifId = 6;
                icon = "not_car";
            }
            else if (testGameId.Equals("reminder"))
            {
                notifId = 7;
                icon = "not_7days";
            }

            NotificationChannel defaultChannel = GetChannel(DefaultChannelId);
            Notification notif = new Notification(notifId, defaultChannel);
            notif.IconName = icon;
            notif.TimeToFire = date;
            notif.Status = "Racing Classic";
            notif.Title = title;
            notif.Content = message;

            // Set through notif.Channel after construction, unlike the sound-off setting given to
            // the channel in InitChannels.
            notif.Channel.SoundEnabled = true;
            notif.Channel.VibrationEnabled = true;

            SetNotification(notif);
        }
    }

    public void CancelAllNotifications()
    {
        RemoveAll(true);
    }

    #endregion

    #region Load/Save

    private static void Save()
    {
        // Five dot-separated flags in fixed order (consent, then fuel, daily, upgrade, car), such
        // as "1.0.1.0.0"; Load reads them by position, so both methods must keep the same order.
        string saveString =
            Allowed.ToBit() + "." +
            AskedAboutNotifsFuel.ToBit() + "." +
            AskedAboutNotifsDaily.ToBit() + "." +
            AskedAboutNotifsUpgrade.ToBit() + "." +
            AskedAboutNotifsCar.ToBit();

        PlayerPrefs.SetString(PrefsKey, saveString);
        PlayerPrefs.Save();
    }

    private static void Load()
    {
        string prefs = PlayerPrefs.GetString(PrefsKey);
        
        // An empty or missing entry leaves every flag at its default of false.
        if (!string.IsNullOrEmpty(prefs))
        {
            string[] valuesArray = prefs.Split('.');

            Allowed = valuesArray[0] == "1" ? true : false;
            AskedAboutNotifsFuel = valuesArray[1] == "1" ? true : false;
            // A stored string of only two fields sets just consent and the fuel flag; a longer one
            // is read as the full five.
            if (valuesArray.Length > 2)
            {
                AskedAboutNotifsDaily = valuesArray[2] == "1" ? true : false;
                AskedAboutNotifsUpgrade = valuesArray[3] == "1" ? true : false;
                AskedAboutNotifsCar = valuesArray[4] == "1" ? true : false;
            }
        }
    }

    #endregion
}
