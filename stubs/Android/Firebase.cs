// Stand-in for Firebase Messaging/Instance ID, Google Play services' task bridge and AndroidX NotificationCompat.
using System;
using Android.App;
using Android.Content;

namespace Firebase.Messaging
{
    /// <summary>Firebase calls these; here whoever plays Firebase (a test or the example) does.</summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }

    public class RemoteMessage
    {
        private readonly Notification _notification;

        /// <summary>A message with a notification showing notificationBody, or a data-only message when it is null.</summary>
        public RemoteMessage(string notificationBody = null)
        {
            _notification = notificationBody == null ? null : new Notification(notificationBody);
        }

        public Notification GetNotification() => _notification;

        public class Notification
        {
            internal Notification(string body) { Body = body; }
            public string Body { get; }
        }
    }
}

namespace Firebase.Iid
{
    public interface IInstanceIdResult
    {
        string Token { get; }
    }

    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The device's one token: made on the first request and kept in the device's storage.</summary>
        public Android.Gms.Tasks.Task GetInstanceId() => new Android.Gms.Tasks.Task(System.Threading.Tasks.Task.Run<object>(() =>
        {
            var preferences = Android.App.Application.Context.GetSharedPreferences("com.google.firebase.iid", FileCreationMode.Private);
            lock (Instance)
            {
                if (!preferences.Contains("token"))
                    preferences.Edit().PutString("token", Guid.NewGuid().ToString("N")).Apply();
                return new InstanceIdResult(preferences.GetString("token", null));
            }
        }));

        private class InstanceIdResult : IInstanceIdResult
        {
            public InstanceIdResult(string token) { Token = token; }
            public string Token { get; }
        }
    }
}

namespace Android.Gms.Tasks
{
    /// <summary>A Play services task: a result that arrives later.</summary>
    public class Task
    {
        internal Task(System.Threading.Tasks.Task<object> result) { Result = result; }
        internal System.Threading.Tasks.Task<object> Result { get; }
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        /// <summary>The task as a .NET task; a failure surfaces when it is awaited.</summary>
        public static async System.Threading.Tasks.Task<T> AsAsync<T>(this Android.Gms.Tasks.Task task) where T : class => (T)await task.Result.ConfigureAwait(false);
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification _notification;

            public Builder(Context context, string channelId) { _notification = new Notification { ChannelId = channelId }; }

            public Builder SetContentTitle(string title) { _notification.ContentTitle = title; return this; }
            public Builder SetSmallIcon(int icon) { _notification.SmallIcon = icon; return this; }
            public Builder SetContentText(string text) { _notification.ContentText = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }
            public Builder SetShowWhen(bool showWhen) { _notification.ShowWhen = showWhen; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            public Notification Build() => _notification;
        }
    }
}
