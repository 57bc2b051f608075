// Stand-in for Xamarin.Essentials' PhoneDialer, Sms, Map and Launcher: prints what the phone would open; app URIs go to Android.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// Only writes the number to the console, where Xamarin.Essentials opens the phone's dialer
        /// with it.
        /// </summary>
        public static void Open(string number) => Console.WriteLine($"PhoneDialer: {number}");
    }

    public class SmsMessage
    {
        public SmsMessage(string body, string recipient) { Body = body; Recipients.Add(recipient); }
        public string Body { get; set; }
        public List<string> Recipients { get; set; } = new List<string>();
    }

    public static class Sms
    {
        public static Task ComposeAsync(SmsMessage message)
        {
            Console.WriteLine($"Sms: {string.Join(", ", message.Recipients)}: {message.Body}");
            return Task.CompletedTask;
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MapLaunchOptions { }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            // Prints the coordinates with invariant formatting instead of opening a map app, and
            // ignores the options.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Map: {0}, {1}", location.Latitude, location.Longitude));
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        private static readonly string[] PhoneSchemes = { "http", "https", "tel", "sms", "mailto" };

        /// <summary>Web, phone and mail addresses are only printed; any other scheme is handed to the Android host's intent matching.</summary>
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"Launcher: {uri}");
            if (Array.IndexOf(PhoneSchemes, new Uri(uri).Scheme.ToLowerInvariant()) < 0)
                Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri)));
            return Task.CompletedTask;
        }
    }
}
