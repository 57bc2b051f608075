/*
 * Receives Firebase Cloud Messaging callbacks on Android. Each incoming message is logged. When it
 * carries a notification payload, it is turned into a local notification whose tap opens
 * MainActivity; data-only messages are only logged. New registration tokens are logged and handed
 * to the push-notification service for storage. Both callbacks resolve services from
 * DependencyInjection.Container, so the container must be built before Firebase delivers any
 * events.
 */
using System;
using Android.App;
using Android.Content;
using Autofac;
using AndroidX.Core.App;
using Firebase.Messaging;
using BelriNex.Services.Logging;
using BelriNex.Services.Notifications;
using BelriNex.Utils;

namespace BelriNex.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class DefaultFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Log message
            DependencyInjection.Container.Resolve<IAppLogger>().WriteLog("Push-Nachricht wurde empfangen.");

            if (message.GetNotification() != null)
            {
                SendNotification(message.GetNotification().Body);
            }
        }

        private void SendNotification(string messageBody)
        {
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.SingleTop);
            // OneShot lets the pending intent be used only once, and SingleTop reuses a
            // MainActivity already on top instead of starting another one.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

            var notificationBuilder = new NotificationCompat.Builder(this, "BelriNex-Mobil-Channel");

            notificationBuilder.SetContentTitle("BelriNex Mobil")
                               .SetSmallIcon(Resource.Drawable.notification_icon)
                               .SetContentText(messageBody)
                               .SetAutoCancel(true)
                               .SetShowWhen(false)
                               .SetContentIntent(pendingIntent);

            NotificationManager notificationManager = NotificationManager.FromContext(this);

            // Because the id is always 0, each new push replaces the notification that is still
            // shown.
            notificationManager.Notify(0, notificationBuilder.Build());
        }

        public override void OnNewToken(string token)
        {
            // An empty or whitespace token throws before anything is logged or stored.
            if (string.IsNullOrWhiteSpace(token))
            {
                throw new ArgumentNullException(nameof(token));
            }

            var notifications = DependencyInjection.Container.Resolve<IPushNotificationService>();

            // Log message
            DependencyInjection.Container.Resolve<IAppLogger>().WriteLog("Geräte-Token wurde empfangen.");

            notifications.StoreDeviceToken(token);
        }
    }
}
