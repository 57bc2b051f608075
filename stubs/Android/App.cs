// Stand-in for Android's app model (Mono.Android): starting activities by intent, services, notifications, attributes and views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content.PM;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { SingleTop = 0x20000000 }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public partial class Intent
    {
        public ActivityFlags Flags { get; private set; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public override string ToString() => "Intent { " + string.Join(" ", new[] { Action == null ? null : "act=" + Action, Data == null ? null : "dat=" + DataString, Component == null ? null : "cmp=" + Component.Name }.Where(p => p != null)) + " }";
    }

    public partial class Context
    {
        /// <summary>
        /// As Android does: later, on the main thread, creates the Activity the intent names, or the one whose
        /// [IntentFilter] matches its action, scheme, host and path; sets its Intent and creates it.
        /// </summary>
        private static void Start(Intent intent)
        {
            var type = intent.Component ?? Activities().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Matches(intent)))
                ?? throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            Console.WriteLine($"Android: starting {type.Name} for {intent}");
            // Every start creates a new Activity, whatever its LaunchMode or the intent's
            // SingleTop flag. Android instead delivers a SingleTop intent to an existing top
            // instance through OnNewIntent.
            Xamarin.Forms.MainLoop.Instance.Enqueue(() =>
            {
                var activity = (Activity)Activator.CreateInstance(type);
                activity.Intent = intent;
                activity.PerformCreate(null);
            });
        }

        private static IEnumerable<Type> Activities() => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.App
{
    using Android.Content;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataPathPattern { get; set; }

        /// <summary>Action, scheme, host and path as Android compares them: paths with a leading "/", a path pattern as a simple glob ("." any character, "*" repeats).</summary>
        internal bool Matches(Intent intent)
        {
            var data = intent.Data;
            // Categories are never compared here. Android only delivers an implicit intent to an
            // activity whose filter also lists the DEFAULT category.
            return Actions.Contains(intent.Action)
                && DataScheme == data?.Scheme
                && (DataHost == null || DataHost == data.Host)
                && (DataPath == null || "/" + DataPath.TrimStart('/') == data.Path)
                && (DataPathPattern == null || Regex.IsMatch(data.Path, "^" + Regex.Escape(DataPathPattern).Replace(@"\.", ".").Replace(@"\*", "*") + "$"));
        }
    }

    public class Service : Context { }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class PendingIntent
    {
        private PendingIntent(Intent intent, int requestCode, PendingIntentFlags flags) { Intent = intent; RequestCode = requestCode; Flags = flags; }
        /// <summary>The intent the system starts when the notification is tapped.</summary>
        public Intent Intent { get; }
        public int RequestCode { get; }
        public PendingIntentFlags Flags { get; }
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, requestCode, flags);
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class Notification
    {
        public string ChannelId { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public bool ShowWhen { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public override string ToString() => $"[{ChannelId}] {ContentTitle}: {ContentText} (tap: {ContentIntent?.Intent})";
    }

    /// <summary>The device's notification shade: channels and the notifications shown, by id.</summary>
    public class NotificationManager
    {
        private static readonly NotificationManager Instance = new NotificationManager();
        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();
        private readonly Dictionary<int, Notification> _shown = new Dictionary<int, Notification>();

        public static NotificationManager FromContext(Context context) => Instance;

        public void CreateNotificationChannel(NotificationChannel channel) { lock (_channels) _channels[channel.Id] = channel; }

        public NotificationChannel GetNotificationChannel(string channelId) { lock (_channels) return _channels.TryGetValue(channelId, out var c) ? c : null; }

        /// <summary>Shows the notification, replacing one with the same id; on a channel that was never created it shows nothing.</summary>
        public void Notify(int id, Notification notification)
        {
            if (GetNotificationChannel(notification.ChannelId) == null)
            {
                Console.WriteLine($"NotificationManager: no channel \"{notification.ChannelId}\", notification {id} not shown");
                return;
            }
            lock (_shown) _shown[id] = notification;
            Console.WriteLine($"NotificationManager: notification {id} {notification}");
        }

        public IReadOnlyDictionary<int, Notification> ActiveNotifications { get { lock (_shown) return new Dictionary<int, Notification>(_shown); } }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Would renumber the ids of referenced libraries' resources; here every id is already final.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Android.Content.Context context) { Context = context; }
        public Android.Content.Context Context { get; }
    }
}

namespace Android.Widget
{
    public class Button : Android.Views.View
    {
        public Button(Android.Content.Context context) : base(context) { }
        public string Text { get; set; }
        /// <summary>Android's buttons show their text in capitals unless told otherwise.</summary>
        public bool AllCaps { get; private set; } = true;
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
    }
}
