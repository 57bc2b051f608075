/*
 * Receives the OAuth redirect on the app's custom scheme and oauthredirect path. The inherited
 * Xamarin.Essentials activity hands the result to WebAuthenticator, so no code is needed here.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Xamarin.Essentials;

namespace BelriNex.Droid
{
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "de.dallalix.belrinex",
        DataPath = "oauthredirect" 
    )]
    public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
    {
    }
}
