// Stand-in for the MIVEFEN.Notifications plug-in: the device's local notifications, kept as a schedule (one per id) with channels.
using System;
using System.Collections.Generic;
using MIVEFEN.Notifications.Internal;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal {
    public class NotificationChannel {
        public enum ChannelImportance { None, Low, Default, High }

        public readonly string Id;
        public string DisplayName, Description;
        public ChannelImportance Importance = ChannelImportance.Default;
        public bool VibrationEnabled, SoundEnabled;

        public NotificationChannel(string id) { Id = id; }
    }

    public class Notification {
        public readonly int Id;
        public readonly NotificationChannel Channel;
        public string IconName, Status, Title, Content;
        public DateTime TimeToFire;

        public Notification(int id, NotificationChannel channel) {
            Id = id;
            Channel = channel;
        }
    }
}

namespace MIVEFEN.Notifications {
    public abstract class NotificationsBase<T> : MonoBehaviour where T : NotificationsBase<T> {
        static NotificationsBase() {
            EngineHost.ResetHook += () => scheduled.Clear();
        }

        protected List<NotificationChannel> channels = new List<NotificationChannel>();
        // The device's schedule: it outlives the app object.
        static readonly List<Notification> scheduled = new List<Notification>();

        public IReadOnlyList<Notification> Scheduled => scheduled.AsReadOnly();

        protected abstract void InitChannels();

        protected void InitInternal(bool logsEnabled) {
            InitChannels();
        }

        protected NotificationChannel GetChannel(string id) => channels.Find(c => c.Id == id);

        // The app is never opened from a notification here.
        protected string GetCurrentStartNotifIdString() => string.Empty;

        // A notification replaces the scheduled one with the same id.
        protected void SetNotification(Notification notification) {
            scheduled.RemoveAll(n => n.Id == notification.Id);
            scheduled.Add(notification);
        }

        protected void RemoveAll(bool includingDisplayed) {
            scheduled.Clear();
        }
    }
}
