// Stand-in for the phone's state in Xamarin.Essentials: Connectivity, AppInfo, DeviceInfo and Platform.Init.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public static class Connectivity
    {
        /// <summary>Internet, or the NetworkAccess named by ESSENTIALS_NETWORK_ACCESS (read at each call).</summary>
        public static NetworkAccess NetworkAccess =>
            Enum.TryParse(Environment.GetEnvironmentVariable("ESSENTIALS_NETWORK_ACCESS"), true, out NetworkAccess access) ? access : NetworkAccess.Internet;
    }

    public static class AppInfo
    {
        public static string VersionString => "1.0";
    }

    public struct DevicePlatform
    {
        private readonly string _name;
        private DevicePlatform(string name) { _name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => _name ?? string.Empty;
    }

    public static class DeviceInfo
    {
        public static string Manufacturer => "BelriNex";
        public static string Model => "Stand-in Phone";
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => "10";
    }

    public static class Platform
    {
        /// <summary>Nothing to set up: the stand-in works through Android.App.Application.Context.</summary>
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }
}
