using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Autofac;
using BelriNex.Services.Notifications;
using BelriNex.Utils;

namespace BelriNex.Droid
{
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "app",
        DataHost = "belrinex.privacy",
        DataPathPattern = ".*"
    )]
    public class WebAppCallbackActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var events = DependencyInjection.Container.Resolve<IEventService>();

            // Only an exact match counts. A trailing slash or extra path passes the filter's .*
            // pattern but is ignored here, as is a null Intent.
            if(Intent?.DataString == "app://belrinex.privacy")
            {
                events.NotifyObserversNavigateToPrivacyPage();
            }

            Finish();
        }
    }
}
