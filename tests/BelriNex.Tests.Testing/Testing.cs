// Shared test host: temp device storage, one in-process server, the testing-mode app's start, the services' real parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Content;
using Android.OS;
using AutoMapper;
using BelriNex.Server;
using BelriNex.Services;
using BelriNex.Services.Authentication;
using BelriNex.Services.Events;
using BelriNex.Services.Logging;
using BelriNex.Services.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Services.Permissions;
using BelriNex.Services.Storage;
using IdentityModel.OidcClient;
using SharpRaven;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelriNex.Tests.Testing
{
    public static class TestHost
    {
        public static ServerSettings Settings { get; } = new ServerSettings { Url = "http://127.0.0.1:0", AccessTokenLifetime = 3600, User = "attendant" };
        public static readonly SecureStorageProvider Storage = new SecureStorageProvider(new Services.Storage.SecureStorage());
        private static bool _started;

        /// <summary>Before anything reads them: device storage in a temp dir, the server on a free port and the app's settings for it.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            var dir = Directory.CreateTempSubdirectory("belrinex-tests-").FullName;
            Environment.SetEnvironmentVariable("ESSENTIALS_STORAGE_DIR", dir);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(dir, true);
            ThreadPool.SetMinThreads(16, 16);
            var url = StandInServer.Start(Settings).Urls.First();
            Environment.SetEnvironmentVariable("BELRINEX_API_URL", url + "/");
            Environment.SetEnvironmentVariable("BELRINEX_AUTHORITY_URL", url);
            // Android finds the sign-in callback activity among the loaded assemblies.
            typeof(Droid.MainActivity).Assembly.GetTypes();
        }

        /// <summary>Waits until the app is idle and done holds; returns what crashed its main thread meanwhile.</summary>
        public static List<Exception> Until(Func<bool> done)
        {
            var crashes = new List<Exception>();
            for (var end = DateTime.Now.AddSeconds(10); ; Thread.Sleep(50))
            {
                try { FormsHost.WaitIdle(); } catch (AggregateException e) { crashes.Add(e.InnerException); }
                if (done())
                    return crashes;
                if (DateTime.Now > end)
                    throw new TimeoutException("Not reached; the app shows:\n" + FormsHost.Screen(), crashes.FirstOrDefault());
            }
        }

        /// <summary>Starts App(true) once, as Android starts an activity.</summary>
        public static void StartApp()
        {
            if (_started)
                return;
            _started = true;
            var context = Android.App.Application.Context;
            context.StartActivity(new Intent(context, typeof(TestingActivity)));
        }

        /// <summary>Sets an environment variable (the phone's state) until disposed.</summary>
        public static IDisposable Env(string name, string value)
        {
            var old = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            return new Undo(() => Environment.SetEnvironmentVariable(name, old));
        }

        public static IDisposable Offline() => Env("ESSENTIALS_NETWORK_ACCESS", "None");

        /// <summary>The authentication service as App.xaml.cs builds it, against the stand-in server.</summary>
        public static AuthenticationService Auth(Events events) => new AuthenticationService(new OidcClient(new OidcClientOptions
        {
            Authority = Constants.ApiConstants.AuthorityUrl,
            ClientId = "YOUR_CLIENT_ID",
            RedirectUri = "de.dallalix.belrinex:/oauthredirect",
            Scope = "openid profile appapi institution offline_access",
            Browser = new Services.Authentication.Browser(),
            PostLogoutRedirectUri = "de.dallalix.belrinex:/oauthredirect",
            ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
        }), Storage, new Mapper(new MapperConfiguration(c => c.AddProfile(new MappingProfile()))),
            new SystemDebugLogger<AuthenticationService>(), events, new Services.Connectivity.Connectivity());

        public static ErrorHandler Errors(Events events) => new ErrorHandler(events, new PermissionService(Storage), new RavenClient("https://key@sentry.example/1"));

        public static HttpService Http(IAuthenticationService auth, Events events) => new HttpService(new HttpClientFactory(), auth, Errors(events));

        private class Undo : IDisposable
        {
            private readonly Action _undo;
            public Undo(Action undo) => _undo = undo;
            public void Dispose() => _undo();
        }
    }

    /// <summary>Starts the app in testing mode, as MainActivity starts it in real mode.</summary>
    public class TestingActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Forms.Init(this, bundle);
            LoadApplication(new App(true));
        }
    }

    /// <summary>Records the events a service raises, instead of handing them to the running app's pages.</summary>
    public class Events : IEventService
    {
        private readonly List<string> _log = new List<string>();
        public List<string> Log { get { lock (_log) return _log.ToList(); } }
        private void Add(string e) { lock (_log) _log.Add(e); }
        public void Register(IEventObserver o) { }
        public void UnRegister(IEventObserver o) { }
        public void UnRegisterAll() { }
        public void NotifyObserversTrackingStateChanged(bool state) => Add("tracking " + state);
        public void NotifyObserversAuthenticationStateChanged(object sender, bool state, AuthenticationResult result) => Add($"auth {state} {result}");
        public void NotifyObserversReloadData() => Add("reload");
        public void NotifyObserversReloadDataFinished() => Add("reloaded");
        public void NotifyObserversDisplayErrorMessage(string message) => Add("error " + message);
        public void NotifyObserversDisplayWarning(string message) => Add("warning " + message);
        public void NotifyObserversStartLogout() => Add("logout");
        public void NotifyObserversDisplaySnackbarMessage(string message) => Add("snackbar " + message);
        public void NotifyObserversNavigateToLogsPage() => Add("logs");
        public void NotifyObserversNavigateToPrivacyPage() => Add("privacy");
    }
}
