using Android.App;
using Android.Content.PM;
using Android.OS;
using BelriNex.Droid.Renderers;
using BelriNex.Droid.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(TokenService))]
[assembly: ExportRenderer(typeof(Button), typeof(DefaultButtonRenderer))]

namespace BelriNex.Droid
{
    /// <summary>
    /// The app's start: sets up Forms and the stand-ins' platform parts, creates the notification channel the
    /// push notifications are shown on, and loads the shared app.
    /// </summary>
    [Activity(Label = "BelriNex Mobil", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>The channel DefaultFirebaseMessagingService posts on.</summary>
        private const string NotificationChannelId = "BelriNex-Mobil-Channel";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CreateNotificationChannel();
            LoadApplication(new App());
        }

        private void CreateNotificationChannel()
        {
            var channel = new NotificationChannel(NotificationChannelId, "BelriNex Mobil", NotificationImportance.Default);
            NotificationManager.FromContext(this).CreateNotificationChannel(channel);
        }
    }
}
