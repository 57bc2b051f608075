using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Acr.UserDialogs;
using BelriNex.Droid.Services;
using BelriNex.Exceptions;
using BelriNex.Models;
using BelriNex.Models.Authentication;
using BelriNex.Models.Networking;
using BelriNex.Resx;
using BelriNex.Services.Authentication;
using Connectivity = BelriNex.Services.Connectivity.Connectivity;
using BelriNex.Services.Domain;
using BelriNex.Services.Location;
using BelriNex.Services.Logging;
using BelriNex.Services.Notifications;
using BelriNex.Services.Permissions;
using Plugin.Geolocator;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static BelriNex.Tests.Testing.TestHost;

namespace BelriNex.Tests.Testing
{
    /// <summary>The rules the jobs rest on, each service built from the project's own parts against the stand-in server.</summary>
    public class ServiceRulesTests
    {
        /// <summary>
        /// Storage keys the services read and write; tests use them to plant or inspect the user
        /// and the tracking end time directly.
        /// </summary>
        private const string UserKey = "user_storage", EndTimeKey = "tracking_end_time_storage";
        /// <summary>
        /// Relative, so the request goes to the API address with the bearer token; the same path
        /// made absolute is refused below.
        /// </summary>
        private static readonly Uri AppUri = new Uri("v2/app", UriKind.Relative);
        /// <summary>
        /// Passed to the services as their event sink; its Log records each event as text such as
        /// "auth True Ok".
        /// </summary>
        private readonly Events _events = new Events();

        /// <summary>
        /// xUnit builds a new instance per test, so Xamarin.Forms is initialised before every test
        /// that uses DependencyService.
        /// </summary>
        public ServiceRulesTests() => Forms.Init(Android.App.Application.Context, null);

        private async Task<AuthenticationService> SignedIn()
        {
            var auth = Auth(_events);
            await auth.Authenticate(this);
            return auth;
        }

        /// <summary>
        /// Each call builds a new AppService that requests with the given user's token and reads
        /// and writes the shared Storage.
        /// </summary>
        private AppService App(IAuthenticationService auth) => new AppService(Http(auth, _events), Storage, new Connectivity());

        [Fact]
        public async Task AppService_CachesStoresAndKeepsTheGroupButNeedsInternetToLoad()
        {
            var app = App(await SignedIn());
            // Drops any model left by an earlier test, so the offline call below finds nothing to
            // serve.
            await app.DismissAppModel();
            // With nothing loaded, even a non-forced Get needs the network.
            using (Offline())
                await Assert.ThrowsAsync<NoInternetConnectionException>(() => app.Get(false));
            var first = await app.Get(false);
            Assert.Equal(("Lilly", "G1"), (first.CurrentAttendantForename, first.Group.Id));
            // A second non-forced Get returns the loaded instance itself.
            Assert.Same(first, await app.Get(false));
            await app.SetCurrentGroup("G2");
            // A forced Get loads a new model, which carries the group set just before.
            var reloaded = await app.Get(true);
            Assert.NotSame(first, reloaded);
            Assert.Equal("G2", reloaded.Group.Id);
            // A group the server does not know leaves G1 as the group after the reload.
            await app.SetCurrentGroup(new GroupModel { Id = "gone" });
            Assert.Equal("G1", (await app.Get(true)).Group.Id);
            // A restart restores the stored model without the network.
            var stored = await Storage.Get<AppModel>("app_model");
            Assert.Equal("G1", stored.Group.Id);
            // Dismiss, then put the saved copy back, so the next Get has no loaded instance and
            // must read Storage.
            await app.DismissAppModel();
            await Storage.Store("app_model", stored);
            using (Offline())
            {
                // Offline, a non-forced Get serves the stored model with its three groups, while a
                // forced one still throws.
                Assert.Equal(3, (await app.Get(false)).Groups.Count);
                await Assert.ThrowsAsync<NoInternetConnectionException>(() => app.Get(true));
            }
        }

        [Fact]
        public async Task Authentication_RestoresTheStoredUserAndRefreshesAnExpiredToken()
        {
            var auth = await SignedIn();
            // Kept so it can be planted again after each sign-out, as a restart would find it.
            var user = await Storage.Get<User>(UserKey);
            // Signing out offline still removes the user, logging NoInternetConnection as its
            // status.
            using (Offline())
                await auth.SignOut(this);
            await Storage.Store(UserKey, user);
            Assert.True(await auth.IsAuthenticated(this));
            Assert.Equal(user.AccessToken, await auth.GetAccessToken(this));
            // Expire the planted token a minute ago; the next GetAccessToken has to refresh it.
            user.AccessTokenExpiration = DateTimeOffset.Now.AddMinutes(-1);
            using (Offline())
                await auth.SignOut(this);
            await Storage.Store(UserKey, user);
            var token = await auth.GetAccessToken(this);
            var refreshed = await Storage.Get<User>(UserKey);
            // The new token differs, is what GetAccessToken returned, and was written back with an
            // expiry in the future.
            Assert.NotEqual(user.AccessToken, token);
            Assert.Equal(token, refreshed.AccessToken);
            Assert.False(refreshed.AccessTokenExpired);
            // The third entry comes from the calls on the first planted user; the refresh adds no
            // event.
            Assert.Equal(new[] { "auth True Ok", "auth False NoInternetConnection", "auth True Ok", "auth False NoInternetConnection" }, _events.Log);
        }

        [Fact]
        public async Task Authentication_FailedRefreshClearsTheUser()
        {
            var auth = Auth(_events);
            using (Offline())
                await auth.SignOut(this);
            await Storage.Store(UserKey, new User { AccessToken = "a", RefreshToken = "unknown", AccessTokenExpiration = DateTimeOffset.Now.AddMinutes(-1) });
            // The failed refresh signs out: the user leaves Storage, no token is handed out, and
            // the log gains "auth False Ok".
            Assert.False(await auth.IsAuthenticated(this));
            Assert.Null(await Storage.Get<User>(UserKey));
            Assert.Null(await auth.GetAccessToken(this));
            Assert.Equal(new[] { "auth False NoInternetConnection", "auth False Ok" }, _events.Log);
        }

        [Fact]
        public async Task Authentication_SignOutClearsTheUserOfflineAndWhenTheProviderEndsWithoutCode()
        {
            var auth = await SignedIn();
            using (Offline())
                await auth.SignOut(this);
            Assert.Null(await Storage.Get<User>(UserKey));
            // Sign in again so the online sign-out below has a session to end.
            await auth.Authenticate(this);
            // The end-session redirect has no code, scope or session state; the browser hands it on all the same.
            var ended = await new Services.Authentication.Browser().InvokeAsync(new IdentityModel.OidcClient.Browser.BrowserOptions(
                Constants.ApiConstants.AuthorityUrl + "/connect/endsession?post_logout_redirect_uri=de.dallalix.belrinex:/oauthredirect&state=s", "de.dallalix.belrinex:/oauthredirect"));
            // The state s comes back in the fragment, the other parameters empty.
            Assert.Equal("de.dallalix.belrinex:/oauthredirect#code=&scope=&state=s&session_state=", ended.Response);
            // Online, sign-out clears the user too and logs status Ok instead of
            // NoInternetConnection.
            await auth.SignOut(this);
            Assert.Null(await Storage.Get<User>(UserKey));
            Assert.Null(await auth.GetAccessToken(this));
            Assert.Equal(new[] { "auth True Ok", "auth False NoInternetConnection", "auth True Ok", "auth False Ok" }, _events.Log);
        }

        [Fact]
        public async Task ErrorHandler_TurnsStatusCodesIntoExceptionsAndReportsOnlyWithConsent()
        {
            var handler = Errors(_events);
            // 401 and 400 both give MissingAuthenticationException, 500 the project's own
            // HttpRequestException; IsType demands the exact type, not a subclass.
            foreach (var (code, type) in new[] { (401, typeof(MissingAuthenticationException)), (400, typeof(MissingAuthenticationException)),
                (403, typeof(NotAuthorizedException)), (409, typeof(ConflictException)), (500, typeof(Exceptions.HttpRequestException)) })
                Assert.IsType(type, Record.Exception(() => { handler.HandleErroneousResponse(new HttpResponse { StatusCode = (HttpStatusCode)code, Payload = "body" }); }));
            var permission = new PermissionService(Storage);
            // Error reports end up on standard error here, so it is swapped for a StringWriter the
            // assertions read, and restored in finally even if a call throws.
            var sentry = new StringWriter();
            var stderr = Console.Error;
            Console.SetError(sentry);
            try
            {
                await permission.SetErrorReportSendingAllowed(false);
                // The message "shown" goes only with the declined exception; the accepted one is
                // reported without a message for the user.
                await handler.HandleException(new InvalidOperationException("declined"), "shown");
                await permission.SetErrorReportSendingAllowed(true);
                await handler.HandleException(new InvalidOperationException("accepted"));
            }
            finally
            {
                Console.SetError(stderr);
                // Resets consent so later tests find no stored choice.
                await permission.ClearErrorReportSendingAllowed();
            }
            // The declined exception is not reported, the accepted one is, and the user message
            // still appears as the single error event.
            Assert.DoesNotContain("declined", sentry.ToString());
            Assert.Contains("InvalidOperationException: accepted", sentry.ToString());
            Assert.Equal(new[] { "error shown" }, _events.Log);
        }

        [Fact]
        public async Task Http_SendsTheBearerTokenToRelativeUrisOnly()
        {
            var auth = await SignedIn();
            var http = Http(auth, _events);
            // An absolute URI is refused with InvalidOperationException even on the API's own
            // address.
            await Assert.ThrowsAsync<InvalidOperationException>(() => http.Get(new Uri(Constants.ApiConstants.ApiUrl, AppUri)));
            Assert.Contains("\"Lilly\"", (await http.Get(AppUri)).Payload);
            using (Offline())
                await auth.SignOut(this);
            // Without a stored user the request fails with a message asking to re-authenticate.
            var missing = await Assert.ThrowsAsync<MissingAuthenticationException>(() => http.Get(AppUri));
            Assert.Contains("re-authenticate", missing.Message);
        }

        [Fact]
        public async Task Push_RequestsStoresAndUploadsTheDeviceTokenAndShowsUploadErrors()
        {
            var auth = await SignedIn();
            // A new service per call, all sharing Storage, the signed-in user and this test's
            // Events.
            PushNotificationService Push() => new PushNotificationService(Storage, App(auth), Errors(_events), new AppLogger());
            // Remove a token from earlier runs so the blank-token calls can show that nothing gets
            // stored.
            await Storage.Clear("deviceToken");
            var server = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(server);
            try
            {
                // With a whitespace token StoreDeviceToken throws ArgumentNullException and
                // EnsureRegistration stores nothing.
                DependencyService.RegisterSingleton<ITokenService>(new BlankToken());
                var push = Push();
                await Assert.ThrowsAsync<ArgumentNullException>(() => push.StoreDeviceToken(" "));
                await push.EnsureRegistration();
                Assert.Null(await Storage.Get<string>("deviceToken"));
                // Replaces the blank singleton with the platform TokenService for the next
                // service.
                DependencyService.Register<ITokenService, TokenService>();
                await Push().EnsureRegistration();
            }
            finally
            {
                Console.SetOut(stdout);
            }
            var token = await Storage.Get<string>("deviceToken");
            Assert.False(string.IsNullOrWhiteSpace(token));
            // Exactly one upload line, for the token now stored; TrimEnd drops a carriage return
            // left by splitting on newlines.
            Assert.Equal(new[] { "pushtoken: platform=android token=" + token }, server.ToString().Split('\n').Where(l => l.StartsWith("pushtoken")).Select(l => l.TrimEnd()));
            // Registration runs again with a token already stored: offline it shows the
            // no-internet message, signed out online the unspecific one, in that order.
            using (Offline())
                await Push().EnsureRegistration();
            using (Offline())
                await auth.SignOut(this);
            await Push().EnsureRegistration();
            Assert.Equal(new[] { "error " + Text("ErrorSetPushTokenNoInternet"), "error " + Text("ErrorSetPushUnspecific") }, _events.Log.Where(e => e.StartsWith("error")));
        }

        private class BlankToken : ITokenService
        {
            public Task<string> RequestTokenAsync() => Task.FromResult(" ");
        }

        /// <summary>
        /// Expected messages come from the app's resources, so the test does not fix their wording.
        /// </summary>
        private static string Text(string key) => AppResources.ResourceManager.GetString(key);

        /// <summary>
        /// Tracking over shared Storage and a MockAppService; the dialogs' ConfirmAnswer and Shown
        /// let a test answer and count them.
        /// </summary>
        private LocationTrackingService Tracking(ConsoleUserDialogs dialogs) => new LocationTrackingService(Storage, Errors(_events), new MockAppService(),
            _events, new Connectivity(), new Geolocation(), new PermissionService(Storage), new AppLogger(), dialogs);

        private static IDisposable Positions(string lines)
        {
            // Written in the stub storage directory; GEOLOCATOR_POSITIONS points the geolocator at
            // it, one "latitude longitude" line per position, until the returned scope is
            // disposed.
            var file = Path.Combine(Environment.GetEnvironmentVariable("ESSENTIALS_STORAGE_DIR"), "positions");
            File.WriteAllText(file, lines);
            return Env("GEOLOCATOR_POSITIONS", file);
        }

        private static IDisposable Permission(string status) => Env("ESSENTIALS_LOCATION_PERMISSION", status);

        /// <summary>
        /// Unix milliseconds, the unit of the stored tracking end time.
        /// </summary>
        private static long Now => DateTimeOffset.Now.ToUnixTimeMilliseconds();

        /// <summary>
        /// The plugin's shared geolocator, so listening outlasts any one service.
        /// </summary>
        private static bool Listening => CrossGeolocator.Current.IsListening;

        [Fact]
        public async Task Tracking_StartsOnlyWithPermissionForTwelveHoursAndToggles()
        {
            using var positions = Positions("");
            // Declines every confirmation it is asked.
            var cancel = new ConsoleUserDialogs { ConfirmAnswer = false };
            using (Permission("Denied"))
            {
                // Denied with a declined dialog ends quietly; with the default dialogs the same
                // call throws PermissionException.
                await Tracking(cancel).ToggleTracking();
                await Assert.ThrowsAsync<PermissionException>(() => Tracking(new ConsoleUserDialogs()).ToggleTracking());
            }
            using (Permission("Disabled"))
                await Assert.ThrowsAsync<PermissionException>(() => Tracking(cancel).ToggleTracking());
            Assert.Single(cancel.Shown);
            Assert.False(Listening);
            // Outside the permission scopes the stub reports Granted, so this toggle starts
            // listening.
            var tracking = Tracking(cancel);
            var start = Now;
            await tracking.ToggleTracking();
            Assert.True(Listening);
            // The stored end lies twelve hours, 43,200,000 ms, after the start, with five seconds
            // of slack for the call.
            Assert.InRange(await Storage.Get<long>(EndTimeKey) - start, 12 * 3600 * 1000, 12 * 3600 * 1000 + 5000);
            await tracking.ToggleTracking();
            Assert.False(Listening);
            // Stopping resets the stored end time to 0.
            Assert.Equal(0, await Storage.Get<long>(EndTimeKey));
            // The refused attempts raised no tracking event.
            Assert.Equal(new[] { "tracking True", "tracking False" }, _events.Log);
        }

        [Fact]
        public async Task Geolocation_ForwardsPositionsToAListenerOfThemAlone()
        {
            // The first line cannot be read, so the plugin raises PositionError, which nobody listens to here.
            using var positions = Positions("x\n51.8352 7.9411\n");
            var geolocation = new Geolocation();
            var reported = new TaskCompletionSource<double>();
            // TrySetResult lets further positions arrive without throwing on the completed source.
            geolocation.PositionChanged += (s, e) => reported.TrySetResult(e.Position.Latitude);
            await geolocation.StartListeningAsync(TimeSpan.FromSeconds(300), 50);
            try
            {
                // WaitAsync bounds the wait to five seconds, so a missing event fails the test
                // instead of hanging it.
                Assert.Equal(51.8352, await reported.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            }
            finally
            {
                // Stopping in finally keeps the shared geolocator from listening into later tests.
                await geolocation.StopListeningAsync();
            }
        }

        [Fact]
        public async Task Tracking_ResumesWhileItsEndTimeLiesAheadAndStopsOnceItPassed()
        {
            using var positions = Positions("51.8352 7.9411\n51.8353 7.9412\n51.8354 7.9413\n");
            var tracking = Tracking(new ConsoleUserDialogs());
            // An end time one minute ahead marks tracking as still running.
            await Storage.Store(EndTimeKey, Now + 60000);
            using (Permission("Denied"))
                await tracking.RestartTrackingIfPreviouslyRunning();
            Assert.False(Listening);
            await tracking.RestartTrackingIfPreviouslyRunning();
            Assert.True(Listening);
            // Twelve hours are over before the first position arrives.
            await Storage.Store(EndTimeKey, Now - 1);
            // Polls up to 100 times 50 ms, five seconds in all, for tracking to stop by itself
            // once a position arrives.
            for (var i = 0; i < 100 && Listening; i++)
                await Task.Delay(50);
            Assert.False(Listening);
            // Stopping cleared the end time, so a further restart finds nothing to resume.
            Assert.Equal(0, await Storage.Get<long>(EndTimeKey));
            await tracking.RestartTrackingIfPreviouslyRunning();
            Assert.False(Listening);
            // The denied restart raised no event.
            Assert.Equal(new[] { "tracking True", "tracking False" }, _events.Log);
        }
    }
}
