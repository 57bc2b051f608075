// Stand-in for Xamarin.Essentials.WebAuthenticator: plays browser and user against the sign-in server and returns the callback's parameters.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class WebAuthenticator
    {
        /// <summary>The browser: keeps its cookies between sign-ins and follows no redirect by itself.</summary>
        private static readonly HttpClient _browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        private static TaskCompletionSource<WebAuthenticatorResult> _pending;

        /// <summary>
        /// Follows the redirects from url until one starts with callbackUrl and hands that to Android, whose callback
        /// activity completes the result; a page that does not redirect ends it as a user closing the browser would.
        /// </summary>
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            var pending = _pending = new TaskCompletionSource<WebAuthenticatorResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            var location = url;
            while (!location.OriginalString.StartsWith(callbackUrl.OriginalString, StringComparison.OrdinalIgnoreCase))
            {
                using (var response = await _browser.GetAsync(location).ConfigureAwait(false))
                {
                    var next = response.Headers.Location;
                    if (next == null)
                        throw new TaskCanceledException($"Sign-in stopped at {location} ({(int)response.StatusCode}) before reaching {callbackUrl}.");
                    location = next.IsAbsoluteUri ? next : new Uri(location, next);
                }
            }
            Console.WriteLine($"WebAuthenticator: {location.OriginalString}");
            Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(location.OriginalString)));
            return await pending.Task.ConfigureAwait(false);
        }

        internal static void OnCallback(Intent intent) => _pending?.TrySetResult(new WebAuthenticatorResult(new Uri(intent.DataString)));
    }

    public class WebAuthenticatorResult
    {
        /// <summary>The callback URI's query and fragment parameters, decoded.</summary>
        public WebAuthenticatorResult(Uri callbackUri)
        {
            foreach (var part in new[] { callbackUri.Query, callbackUri.Fragment })
                foreach (var pair in part.TrimStart('?', '#').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split(new[] { '=' }, 2);
                    Properties[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : string.Empty;
                }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        private static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));
    }

    /// <summary>Android creates it (through the app's subclass and its intent filter) for the sign-in callback URI.</summary>
    public class WebAuthenticatorCallbackActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            WebAuthenticator.OnCallback(Intent);
            Finish();
        }
    }
}
