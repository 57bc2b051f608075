// Stand-in for the Android host (Mono.Android): the Context, Activity, Intent, Bundle, Uri and
// SharedPreferences that the app and the Xamarin.Essentials stand-in call. Nothing here draws.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly System.Uri _uri;
        private Uri(System.Uri uri) { _uri = uri; }
        /// <summary>
        /// Parse throws UriFormatException here for relative or malformed text, because System.Uri
        /// checks it, while Android's Uri.Parse does not validate its input.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString));
        public string Scheme => _uri.Scheme;
        public string Host => _uri.Host;
        public string Path => _uri.AbsolutePath;
        public override string ToString() => _uri.OriginalString;
    }
}

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        void Apply();
    }

    public partial class Context
    {
        public virtual void StartActivity(Intent intent) => Start(intent);
        /// <summary>
        /// Each call ignores mode and gives a new object over the same file, while Android hands
        /// back one shared instance per name.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);
    }

    /// <summary>The device's storage: one JSON file a name in ESSENTIALS_STORAGE_DIR, so a second start sees it.</summary>
    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private static readonly object Sync = new object();
        private readonly string _path;

        public SharedPreferences(string name)
        {
            var dir = Environment.GetEnvironmentVariable("ESSENTIALS_STORAGE_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BelriNex");
            System.IO.Directory.CreateDirectory(dir);
            _path = System.IO.Path.Combine(dir, name + ".json");
        }

        private Dictionary<string, string> Read() => System.IO.File.Exists(_path)
            ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(_path)) ?? new Dictionary<string, string>()
            : new Dictionary<string, string>();

        private ISharedPreferencesEditor Change(Action<Dictionary<string, string>> change)
        {
            lock (Sync)
            {
                var values = Read();
                change(values);
                System.IO.File.WriteAllText(_path, Newtonsoft.Json.JsonConvert.SerializeObject(values));
            }
            return this;
        }

        public bool Contains(string key) { lock (Sync) return Read().ContainsKey(key); }
        public string GetString(string key, string defValue) { lock (Sync) return Read().TryGetValue(key, out var v) ? v : defValue; }
        public ISharedPreferencesEditor Edit() => this;
        /// <summary>
        /// Each put, remove or clear writes the file at once, and Edit returns this same object, so
        /// Apply does nothing here, while Android keeps an editor's changes until Apply or Commit.
        /// </summary>
        public ISharedPreferencesEditor PutString(string key, string value) => Change(v => v[key] = value);
        public ISharedPreferencesEditor Remove(string key) => Change(v => v.Remove(key));
        public ISharedPreferencesEditor Clear() => Change(v => v.Clear());
        public void Apply() { }
    }

    public partial class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public Type Component { get; }
        public string DataString => Data?.ToString();
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    public partial class Activity : Context
    {
        public Intent Intent { get; set; }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void Finish() { }
        /// <summary>What Android's launcher calls to create the activity.</summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }

    public static partial class Application
    {
        /// <summary>The app's process-wide context.</summary>
        public static Context Context { get; set; } = new Context();
    }
}
