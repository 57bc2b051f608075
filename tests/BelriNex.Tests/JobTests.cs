using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Android.App;
using BelriNex.Droid;
using BelriNex.Droid.Services;
using BelriNex.Server;
using BelriNex.Services.Communication;
using BelriNex.Services.Logging;
using BelriNex.Services.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Services.Permissions;
using BelriNex.Services.Storage;
using BelriNex.ViewModels;
using BelriNex.Views.Elements;
using BelriNex.Views.Pages;
using Firebase.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static BelriNex.Tests.Host;
using Map = Xamarin.Forms.Maps.Map;

namespace BelriNex.Tests
{
    /// <summary>One test a job of the app, each from the Home tab of the signed-in app, which it leaves that way.</summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Reset runs before each one and every test
        /// starts from the state it sets up.
        /// </summary>
        public JobTests() => Reset();

        /// <summary>
        /// Takes the last alert line, or null if none was ever shown. An action that shows no alert
        /// of its own therefore still returns an older alert.
        /// </summary>
        private static string Alert => Dialogs.Shown.LastOrDefault(l => l.StartsWith("[Alert]"));

        /// <summary>
        /// Read again on every access. ErrorsAndWarnings relies on this, polling until the bar's
        /// text becomes null.
        /// </summary>
        private static string Snackbar => Get<Snackbar>("Snackbar").Text;

        /// <summary>
        /// Parses the stored "app_model" anew on each read, so checks after a reload or a tab
        /// change see the newly persisted model.
        /// </summary>
        private static JsonNode StoredModel => JsonNode.Parse(Stored("app_model"));

        [Fact]
        public void Starting()
        {
            // The authentication check on first appearing asks for the consent first, then finds nobody signed in.
            Assert.StartsWith("DialogPage:", FirstStart[0]);
            // FirstStart records the first start screen by screen: the consent dialog, then the
            // login page, then Home after sign-in.
            Assert.Equal("LoginPage:\n[Anmelden]", FirstStart[1]);
            // Tab titles are read inside FormsHost.Run so that the Forms objects are touched on
            // the UI thread.
            Assert.Equal(new[] { "Übersicht", "Straßen", "Info" }, FormsHost.Run(() => Main.Children.Select(c => c.Title).ToList()));
            Assert.StartsWith("HomePage: Hallo Lilly!", FirstStart[2]);
        }

        [Fact]
        public async Task ErrorReportConsent()
        {
            Assert.Contains("Fehlerbericht", FirstStart[0]);
            // The stored "true" shows that the consent was accepted during the first start.
            Assert.Equal("true", Stored("error_report_sending_allowed_storage"));
            var mark = Err.Mark;
            await Resolve<IErrorHandler>().HandleException(new InvalidOperationException("nach Zustimmung"));
            Assert.Contains("[Sentry", Err.Since(mark));
            Assert.Contains("nach Zustimmung", Err.Since(mark));
            // The prepare action is empty, so a second start with storage left as it is still
            // reaches Home.
            Assert.Contains("\nHomePage: Hallo Lilly!", SecondStart(dir => { }));

            // Asked again only once no choice is stored; declined, nothing is reported.
            await Resolve<IPermissionService>().ClearErrorReportSendingAllowed();
            // Logging out with the choice cleared brings the consent dialog back.
            Logout();
            Assert.StartsWith("DialogPage:", Screen);
            Tap("NegativeButton");
            Assert.Equal("false", Stored("error_report_sending_allowed_storage"));
            mark = Err.Mark;
            await Resolve<IErrorHandler>().HandleException(new InvalidOperationException("nach Ablehnung"));
            Assert.DoesNotContain("[Sentry", Err.Since(mark));
            // Restores the accepted choice, which is what the test found when it started.
            await Resolve<IPermissionService>().SetErrorReportSendingAllowed(true);
        }

        [Fact]
        public async Task PrivacyFromConsentDialog()
        {
            await Resolve<IPermissionService>().ClearErrorReportSendingAllowed();
            Logout();
            var mark = Out.Mark;
            // The only Span with a gesture recognizer is taken to be the privacy link in the
            // consent text.
            Tap(FormsHost.Find(e => e is Span s && s.GestureRecognizers.Count > 0));
            Assert.Contains("starting WebAppCallbackActivity for Intent { act=android.intent.action.VIEW dat=app://belrinex.privacy }", Out.Since(mark));
            Assert.Equal("LegalPage: Datenschutz", Screen);
            // The consent dialog stays at the bottom of the navigation stack, so Back returns to
            // it rather than to the login.
            Assert.IsType<DialogPage>(FormsHost.Run(() => FormsHost.VisiblePage.Navigation.NavigationStack[0]));
            Back();
            Tap("PositiveButton");
            Assert.StartsWith("LoginPage:", Screen);
        }

        [Fact]
        public async Task SigningIn()
        {
            Logout();
            Assert.Equal("LoginPage:\n[Anmelden]", Screen);
            // Offline, tapping login only shows the offline notice and stays on the login page.
            Offline(true);
            Tap("LoginButton");
            Assert.Equal("LoginPage:\nDu wurdest abgemeldet, da keine Internetverbindung besteht.\n[Anmelden]", Screen);
            Offline(false);
            // The sign-in service cannot be reached: an error, and the page stays for another try.
            await ServerApp.StopAsync();
            try
            {
                Tap("LoginButton");
                Assert.Equal("[Alert] Fehler: Die Anmeldung ist fehlgeschlagen.", Alert);
                Assert.StartsWith("LoginPage:", Screen);
            }
            finally
            {
                Settings.Url = Base;
                ServerApp = StandInServer.Start(Settings);
            }
            var mark = Out.Mark;
            SignIn();
            // Sign-in completes through the OAuth redirect, which carries an authorization code
            // back into the app.
            Assert.Contains("starting WebAuthenticationCallbackActivity for Intent { act=android.intent.action.VIEW dat=de.dallalix.belrinex:/oauthredirect?code=", Out.Since(mark));
            var user = JsonNode.Parse(Stored("user_storage"));
            Assert.NotEmpty((string)user["AccessToken"]);
            Assert.NotEmpty((string)user["RefreshToken"]);
            // Returns to Home, the state this class leaves behind.
            Tab(0);
            Assert.StartsWith("HomePage: Hallo Lilly!\nBlaubären", Screen);
        }

        [Fact]
        public void StaySignedIn()
        {
            var user = JsonNode.Parse(Stored("user_storage"));
            // Clones the stored user so that the original tokens stay available for comparison.
            // The clone gets an access token that expired a minute ago and the given refresh
            // token, which forces a refresh on the next start.
            string Expired(string refreshToken)
            {
                var expired = user.DeepClone();
                expired["AccessTokenExpiration"] = DateTimeOffset.Now.AddMinutes(-1).ToString("o");
                expired["RefreshToken"] = refreshToken;
                return expired.ToJsonString();
            }

            // Restored from storage and refreshed, the data comes from the server anew.
            JsonNode refreshed = null;
            // SecondStart takes one action that edits the storage folder before the start and one
            // that reads it afterwards. Removing app_model means Home can only show Blaubären if
            // the data was loaded from the server again.
            var screen = SecondStart(dir => { Store(dir, "user_storage", Expired((string)user["RefreshToken"])); Store(dir, "app_model", null); },
                dir => refreshed = JsonNode.Parse(Stored("user_storage", dir)));
            Assert.Contains("\nHomePage: Hallo Lilly!\nBlaubären", screen);
            // A refresh that worked yields a new access token with an expiry in the future.
            Assert.NotEqual((string)user["AccessToken"], (string)refreshed["AccessToken"]);
            Assert.True(DateTimeOffset.Parse((string)refreshed["AccessTokenExpiration"]) > DateTimeOffset.Now);

            // Starts as "" rather than null, so the Null check below proves that the read action
            // ran and found the user removed.
            string left = "";
            // The server rejects the "widerrufen" refresh token, so the start ends on the login
            // page.
            screen = SecondStart(dir => Store(dir, "user_storage", Expired("widerrufen")), dir => left = Stored("user_storage", dir));
            Assert.Contains("\nLoginPage:", screen);
            Assert.Null(left);
        }

        [Fact]
        public void LoadAndReload()
        {
            Assert.Equal("Blaubären", (string)StoredModel["Groups"][0]["Name"]);
            // Changes the server directly, marking V7 complete for group G2, so the app learns of
            // it only through a reload.
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "v1/app/visit/V7/complete/group/G2").StatusCode);
            Tab(1);
            // Selects the second group tab, which is Braunbären (G2).
            Tab(1, FormsHost.VisiblePages.OfType<VisitPage>().Single());
            // Setting IsRefreshing on the UI thread starts the RefreshView's pull-to-refresh.
            // WaitIdle then lets the load finish before anything is checked.
            void Reload() { FormsHost.Run(() => ((RefreshView)FormsHost.Find(e => e is RefreshView)).IsRefreshing = true); FormsHost.WaitIdle(); }
            Reload();
            // After the reload, the stored model holds V7 in state 1 and G2 as the selected group.
            Assert.Equal(1, (int)Item(StoredModel, "V7")["State"]);
            Assert.Equal("G2", (string)StoredModel["Group"]["Id"]);
            Assert.StartsWith("StreetsPage: Braunbären", Screen);

            Offline(true);
            // A reload while offline shows the offline load error.
            Reload();
            Assert.Equal("[Alert] Fehler: Die Daten konnten nicht geladen werden, da keine Internetverbindung besteht.", Alert);
        }

        [Fact]
        public void Home()
        {
            var data = Data();
            // The expected slot time comes from the server data and is converted to local time, so
            // the check holds in any time zone. It uses the same ddd, dd.MM.yyyy and HH:mm formats
            // that Home shows.
            var period = DateTimeOffset.Parse((string)data["Groups"][0]["StreetPeriods"][0]["TimeSlot"]["Start"]).ToLocalTime();
            Assert.StartsWith($"HomePage: Hallo Lilly!\nBlaubären\n[Gruppeninfo]\n{period:ddd}\n{period:dd.MM.yyyy}\n{period:HH:mm} - ", Screen);
            Assert.Contains("\nBärenheide\nKomplett\nBesuche\n\nFeldweg\nNur Segenswünsche\n\nLindenstraße\nGerade\n", Screen);
            // Nebelweg belongs to the group (StreetsOfAGroup opens it as S4), but Home does not
            // list it.
            Assert.DoesNotContain("Nebelweg", Screen);
            Assert.Contains("\nKronen basteln\n", Screen);
            Assert.EndsWith("Notiz\nDie Kinder sind noch sehr jung. Bitte aufpassen, dass sie nicht überfordert werden.", Screen);

            Tab(1);
            // Selecting the third group, Eisbären, which has no slot, streets, events or note.
            // Home then shows only placeholders.
            Tab(2, FormsHost.VisiblePages.OfType<VisitPage>().Single());
            Tab(0);
            Assert.Equal("HomePage: Hallo Lilly!\nEisbären\n[Gruppeninfo]\nNicht eingeplant\n\nKeine Straßen\n\nKeine Termine\n[Mehr]\nNotiz\nKeine Notiz vorhanden.", Screen);
        }

        [Fact]
        public void Events()
        {
            Tap("MoreButton");
            var screen = Screen;
            Assert.StartsWith("EventOverviewPage: Termine", screen);
            // Finds each title's position on the screen. A -1 means the title is missing, and the
            // positions must rise in the order listed here.
            var at = new[] { "Kennenlerntreffen", "Kronen basteln", "Aussendungsgottesdienst", "Dankeschön-Kino" }.Select(t => screen.IndexOf("\n" + t + "\n")).ToList();
            Assert.DoesNotContain(-1, at);
            Assert.Equal(at.OrderBy(i => i), at);
            // Picks the event cell by the Id of its view model rather than by the text it shows.
            Tap(FormsHost.Find(e => e is EventCell && ((EventCellViewModel)e.BindingContext).Id == "E4"));
            var e4 = Item(Data(), "E4");
            var start = DateTimeOffset.Parse((string)e4["Start"]).ToLocalTime();
            var end = DateTimeOffset.Parse((string)e4["End"]).ToLocalTime();
            Assert.Equal($"EventDetailPage: Dankeschön-Kino\n{start:ddd}\n{start:dd.MM.yyyy}\n{start:HH:mm} - {end:HH:mm}\nDankeschön-Kino\nOrt\nKino Zentrum\nBeschreibung\n3D-Brillen nicht vergessen!", Screen);
        }

        [Fact]
        public void GroupsAsTabs()
        {
            Tab(1);
            var groups = FormsHost.VisiblePages.OfType<VisitPage>().Single();
            Assert.Equal(new[] { "Blaubären", "Braunbären", "Eisbären" }, FormsHost.Run(() => groups.Children.Select(c => c.Title).ToList()));
            Tab(1, groups);
            // Choosing a group tab persists that group as the model's selected group.
            Assert.Equal("G2", (string)StoredModel["Group"]["Id"]);
            Tab(0);
            Assert.StartsWith("HomePage: Hallo Lilly!\nBraunbären\n", Screen);
        }

        [Fact]
        public void StreetsOfAGroup()
        {
            Tab(1);
            // Pairs each card's automation id with the background colour computed by its view
            // model.
            var cards = All().OfType<StreetPeriodCard>().Select(c => (c.AutomationId, ((StreetPeriodCardViewModel)c.BindingContext).BackgroundColor)).ToList();
            Assert.Equal(new[] { "SP1", "SP2", "SP3" }, cards.Select(c => c.AutomationId));
            // The ColorGold resource is cast from the Forms Color to System.Drawing.Color, so it
            // can be compared with the view model's colour.
            var gold = (System.Drawing.Color)(Color)Xamarin.Forms.Application.Current.Resources["ColorGold"];
            // Only the first card, SP1, carries the gold background.
            Assert.Equal(new[] { true, false, false }, cards.Select(c => c.BackgroundColor == gold));
            Tap("S4");
            Assert.StartsWith("StreetDetailPage: Nebelweg", Screen);
        }

        [Fact]
        public void StreetState()
        {
            Tab(1);
            Tap("S5");
            Assert.Contains("[Straße beginnen]", Screen);
            Tap("ChangeStateButton");
            // Each tap moves the street one state further: 0 open, 1 begun, 2 completed. Each move
            // shows its own snackbar.
            Assert.Equal(1, State("S5"));
            Assert.Equal("Straße begonnen", Snackbar);
            Assert.Contains("[Straße abschließen]", Screen);
            Tap("ChangeStateButton");
            Assert.Equal(2, State("S5"));
            Assert.Equal("Straße abgeschlossen", Snackbar);

            Back();
            // Marks S6 as in progress on the server first, so the app's own start request
            // conflicts with it. The app then shows an alert and keeps its start button.
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "v1/app/street/S6/inprogress/group/G1").StatusCode);
            Tap("S6");
            Tap("ChangeStateButton");
            Assert.Equal("[Alert] Fehler: Die Straße wurde bereits begonnen.", Alert);
            Assert.Contains("[Straße beginnen]", Screen);

            Back();
            Tap("S1");
            // Offline only around the tap, so the assertions run online again. State S1 stays 0.
            Offline(true);
            Tap("ChangeStateButton");
            Offline(false);
            Assert.Equal("[Alert] Fehler: Die Straße konnte nicht begonnen werden, da keine Internetverbindung besteht.", Alert);
            Assert.Equal(0, State("S1"));
        }

        [Fact]
        public void VisitOutcome()
        {
            // Checks that the met switch can be used, sets it on the UI thread, then saves through
            // the title view button.
            void Save(bool met)
            {
                var metSwitch = Get<Switch>("VisitMetSwitch");
                Assert.True(metSwitch.IsEnabled);
                FormsHost.Run(() => metSwitch.IsToggled = met);
                Tap("TitleViewButton");
            }

            Tab(1);
            Tap("S1");
            Tap("V1");
            // A met visit becomes state 1. A not-met save below becomes state 2 with the
            // "Segenswunsch" snackbar.
            Save(true);
            Assert.Equal(1, State("V1"));
            Assert.Equal("Besuch gespeichert", Snackbar);

            Back();
            Tap("V2");
            Offline(true);
            Save(false);
            Offline(false);
            Assert.Equal("[Alert] Fehler: Der Besuch konnte nicht gespeichert werden, da keine Internetverbindung besteht.", Alert);
            Assert.Equal(0, State("V2"));

            Back();
            Back();
            Tap("S2");
            Tap("V5");
            Save(false);
            Assert.Equal(2, State("V5"));
            Assert.Equal("Segenswunsch gespeichert", Snackbar);

            Back();
            // The server already has V6 as not met, so saving it as met is refused and the state
            // stays 2.
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "v1/app/visit/V6/notmet/group/G1").StatusCode);
            Tap("V6");
            Save(true);
            Assert.Equal("[Alert] Fehler: Der Besuch wurde bereits gespeichert.", Alert);
            Assert.Equal(2, State("V6"));

            // A page opened with no visit saves nothing, and leaves no loading mask.
            FormsHost.Run(() => FormsHost.VisiblePage.Navigation.PushAsync(new VisitDetailPage(null, "G1"), false));
            Tap("TitleViewButton");
            Assert.False(Dialogs.IsLoading);
        }

        [Fact]
        public void Maps()
        {
            Tab(1);
            Tap("S1");
            Tap("ShowMapButton");
            Assert.True(Get<MapContainer>("MapContainer").IsVisible);
            var map = All().OfType<Map>().Single();
            var line = map.MapElements.OfType<Polyline>().Single();
            // The street's line runs through its two stored points. The visible region is centred
            // between them: (51.834825 + 51.834701) / 2 = 51.834763 and (7.942993 + 7.94409) / 2 =
            // 7.9435415.
            Assert.Equal(new[] { new Position(51.834825, 7.942993), new Position(51.834701, 7.94409) }, line.Geopath);
            Assert.Empty(map.Pins);
            Assert.Equal(new Position(51.834763, 7.9435415), map.VisibleRegion.Center);
            // The latitude span is the points' difference, 0.000124, widened by a factor of 1.3
            // and compared to nine decimal places.
            Assert.Equal(0.000124 * 1.3, map.VisibleRegion.LatitudeDegrees, 9);

            Tap("V1");
            Tap("ShowMapButton");
            // The visit map shows one pin at the first point of the street, with no line.
            var pin = All().OfType<Map>().Single().Pins.Single();
            Assert.Equal(new Position(51.834825, 7.942993), pin.Position);
            var mark = Out.Mark;
            // Tapping the info window hands the pin's coordinates to the map opener, which writes
            // them to Out.
            FormsHost.Run(() => pin.SendInfoWindowClick());
            Assert.Contains("Map: 51.834825, 7.942993", Out.Since(mark));
        }

        [Fact]
        public void GroupMembers()
        {
            Tap("InfoButton");
            var slots = FormsHost.VisiblePages.OfType<GroupInfoTimeSlotPage>().Single();
            // Two time slots, each shown as its own tab listing its companions and carol singers.
            Assert.Equal(2, FormsHost.Run(() => slots.Children.Count));
            Assert.EndsWith("\nBegleiter\n\nLilly Sommer\n\nMartha Knabe\nSternsinger\n\nMax Knabe\n\nSimon Knabe\n\nJosefine Knabe", Screen);
            Tab(1, slots);
            Assert.EndsWith("\nBegleiter\n\nLilly Sommer\n\nMartin Simon\nSternsinger\n\nSimon Knabe\n\nEmilia Simon\n\nAmanda Peters", Screen);
            Tap("C4");
            Assert.Equal("CarolerDetailPage: Person\nBegleiter\n\nEmilia Simon\nAnsprechpartner\nMaria Simon\n[Nachricht]\n[Anrufen]\nNotiz\nKeine Notiz vorhanden.", Screen);

            // Reset returns to Home, so the test can check the group with no members.
            Reset();
            Tab(1);
            Tab(2, FormsHost.VisiblePages.OfType<VisitPage>().Single());
            Tap("InfoButton");
            Assert.EndsWith("\nBegleiter\n\nKeine Begleiter\nSternsinger\n\nKeine Sternsinger", Screen);
        }

        [Fact]
        public async Task CallAndMessage()
        {
            var mark = Out.Mark;
            Tap("InfoButton");
            Tap("A2");
            Tap("CallButton");
            Tap("MessageButton");
            Back();
            Tap("C1");
            Tap("ContactPersonCallButton");
            Tap("ContactPersonMessageButton");
            Tab(2);
            Tap("CallButton");
            Tab(1);
            Tap("S1");
            Tap("V1");
            // Six taps each produce one PhoneDialer or Sms line: A2 call and message, C1's contact
            // person call and message, the Info tab call, and visit V1's call.
            Tap("CallButton");
            // A blank number adds no line, so the expected list still has exactly the six entries
            // from the taps. Each Sms line ends with an empty message body.
            await Resolve<ICommunicationService>().Call(" ");
            await Resolve<ICommunicationService>().Message("");
            Assert.Equal(new[] { "PhoneDialer: 0049 1111 1111111", "Sms: 0049 1111 1111111: ", "PhoneDialer: 0049 3333 3333333", "Sms: 0049 3333 3333333: ",
                "PhoneDialer: 0151 123456789", "PhoneDialer: 0151 1234567" },
                Out.Since(mark).Split('\n').Where(l => l.StartsWith("PhoneDialer") || l.StartsWith("Sms")));
        }

        [Fact]
        public void InfoTab()
        {
            Tab(2);
            Assert.StartsWith("InfoPage: Info\nAnsprechpartner\nPeter Priester\nSumpfweg 12a\n99999 Cloudcity\n[Nachricht]\n[Anrufen]\n"
                + "Aktionszentrale\nMarktstraße 3b\n99999 Cloudcity\n[Karte anzeigen]\nLegende\nZuteilungen\nKomplett\nDie ganze Straße wird besucht.\n", Screen);
            Assert.EndsWith("Legende\nStatus\n\nOffen\n\nNicht angetroffen\n\nIn Bearbeitung\n\nErledigt", Screen);
            Tap("ShowMapButton");
            Assert.Contains("[Karte ausblenden]", Screen);
            Assert.True(Get<MapContainer>("MapContainer").IsVisible);
            // The single pin marks the action centre.
            Assert.Equal(new Position(51.8352, 7.9411), All().OfType<Map>().Single().Pins.Single().Position);
            Tap("ShowMapButton");
            Assert.False(Get<MapContainer>("MapContainer").IsVisible);
        }

        [Fact]
        public async Task LocationSharing()
        {
            var positions = Path.Combine(Storage, "positions.txt");
            // Each line is "latitude longitude". The variable points the geolocator at this file,
            // and the first report carries the first pair.
            File.WriteAllLines(positions, new[] { "51.5 7.25", "51.6 7.5", "51.7 7.75", "51.8 8" });
            Environment.SetEnvironmentVariable("GEOLOCATOR_POSITIONS", positions);
            // The toolbar item's text shows whether sharing runs: "Standortfreigabe beenden" while
            // it is active, "Standort freigeben" while it is off.
            bool Toggle(string text) => FormsHost.Find(e => e is ToolbarItem t && t.Text == text) != null;
            long EndTime() => long.Parse(Stored("tracking_end_time_storage"));
            Tab(1);
            var mark = Out.Mark;
            Menu("Standort freigeben");
            Assert.True(Toggle("Standortfreigabe beenden"));
            // Twelve hours are 12 × 3,600,000 = 43,200,000 ms. The lower bound leaves 100 seconds
            // for the time that passed since the start.
            Assert.InRange(EndTime() - DateTimeOffset.Now.ToUnixTimeMilliseconds(), 43_100_000, 43_200_000);
            Assert.True(Until(() => Out.Since(mark).Contains("location: group=G1 latitude=51.5 longitude=7.25")));

            // Twelve hours are over at the next position.
            await Resolve<ISecureStorageProvider>().Store("tracking_end_time_storage", 1L);
            Assert.True(Until(() => Toggle("Standort freigeben")));
            // Once sharing stops, the stored end time is set back to 0.
            Assert.Equal(0, EndTime());

            // Resumed on the next start while the end time lies ahead.
            long resumed = 0;
            // The stored end time lies one minute ahead. After the start it lies more than eleven
            // hours ahead, so sharing resumed with a new twelve-hour window.
            SecondStart(dir => Store(dir, "tracking_end_time_storage", (DateTimeOffset.Now.ToUnixTimeMilliseconds() + 60_000).ToString()),
                dir => resumed = long.Parse(Stored("tracking_end_time_storage", dir)));
            Assert.True(resumed > DateTimeOffset.Now.AddHours(11).ToUnixTimeMilliseconds());

            // With location access denied, the confirmation is followed by a hint alert, and
            // sharing stays off.
            Environment.SetEnvironmentVariable("ESSENTIALS_LOCATION_PERMISSION", "Denied");
            var shown = Dialogs.Shown.Count;
            Menu("Standort freigeben");
            var lines = Dialogs.Shown.Skip(shown).ToList();
            Assert.StartsWith("[Confirm] Standort verwenden: ", lines[0]);
            Assert.Equal("[Alert] Hinweis: Die Standortfreigabe konnte nicht gestartet werden, da die App nicht auf den Standort zugreifen darf. "
                + "Bitte erlaube den Zugriff unter Einstellungen > Apps > BelriNex > Berechtigungen > Standort > Immer zulassen.", lines[1]);
            Assert.True(Toggle("Standort freigeben"));
        }

        [Fact]
        public void PushNotifications()
        {
            // The token is stored as a JSON string, so it is parsed before the cast. It must match
            // the Firebase token on disk and the token sent to the server.
            var token = (string)JsonNode.Parse(Stored("deviceToken"));
            var device = JsonNode.Parse(File.ReadAllText(Path.Combine(Storage, "com.google.firebase.iid.json")));
            Assert.Equal((string)device["token"], token);
            Assert.Contains($"pushtoken: platform=android token={token}", Out.Text);

            var firebase = new DefaultFirebaseMessagingService();
            firebase.OnNewToken("neues-token");
            // A new token replaces the stored one, again in JSON-quoted form.
            Assert.Equal("\"neues-token\"", Stored("deviceToken"));
            firebase.OnMessageReceived(new RemoteMessage("Morgen um 9 Uhr geht es los."));
            // The pushed message becomes a notification on the app's channel, and tapping it opens
            // MainActivity.
            var notification = NotificationManager.FromContext(Android.App.Application.Context).ActiveNotifications[0];
            Assert.Equal("BelriNex-Mobil-Channel", notification.ChannelId);
            Assert.Equal("Morgen um 9 Uhr geht es los.", notification.ContentText);
            Assert.Equal(typeof(MainActivity), notification.ContentIntent.Intent.Component);
        }

        [Fact]
        public void LoggingOut()
        {
            var mark = Out.Mark;
            Logout();
            Assert.Equal("LoginPage:\n[Anmelden]", Screen);
            // Logging out also ends the session in the browser through WebAuthenticator. It
            // removes the user and the model, sets tracking back to "0" and logs that the device
            // token is being removed from the server.
            Assert.Contains("WebAuthenticator: de.dallalix.belrinex:/oauthredirect", Out.Since(mark));
            Assert.Null(Stored("user_storage"));
            Assert.Null(Stored("app_model"));
            Assert.Equal("0", Stored("tracking_end_time_storage"));
            Assert.Contains("Entferne Geräte-Token von Server.", Resolve<IAppLogger>().GetLogs());

            // Offline: cleared here only, with the warning.
            SignIn();
            // Offline, the data is still cleared on the device, and the login page shows the
            // offline notice.
            Offline(true);
            Logout();
            Assert.Equal("LoginPage:\nDu wurdest abgemeldet, da keine Internetverbindung besteht.\n[Anmelden]", Screen);
            Assert.Null(Stored("user_storage"));
            Assert.Null(Stored("app_model"));
        }

        [Fact]
        public async Task NotAuthorized()
        {
            Logout();
            // The "guest" user is assigned to no group, so sign-in ends on NotAuthorizedPage.
            Settings.User = "guest";
            SignIn();
            var page = FormsHost.VisiblePage;
            Assert.Equal("NotAuthorizedPage:\nDu bist für keine Gruppe als Begleiter eingetragen.\n[Aktualisieren]\n[Abmelden]", Screen);
            Tap("RefreshButton");
            Assert.IsType<NotAuthorizedPage>(FormsHost.VisiblePage);
            // Refreshing replaces the page with a new NotAuthorizedPage instance.
            Assert.NotSame(page, FormsHost.VisiblePage);
            Tap("LogoutButton");
            Assert.Equal("LoginPage:\n[Anmelden]", Screen);
            Assert.Null(Stored("user_storage"));

            // Retrying while the server cannot be reached: the load error alone, no push registration after it.
            SignIn();
            await ServerApp.StopAsync();
            var shown = Dialogs.Shown.Count;
            try
            {
                Tap("RefreshButton");
                // Only the load error alert appears, and the loading mask is hidden exactly once.
                Assert.Equal(new[] { "[Alert] Fehler: Die Daten konnten nicht geladen werden." }, Dialogs.Shown.Skip(shown).Where(l => l.StartsWith("[Alert]")));
                Assert.Single(Dialogs.Shown.Skip(shown), "[Loading] hidden");
            }
            finally
            {
                Settings.Url = Base;
                ServerApp = StandInServer.Start(Settings);
            }
            // Signs out again after the server is back.
            Logout();
        }

        [Fact]
        public void LegalPages()
        {
            Tab(1);
            foreach (var (item, path) in new[] { ("Nutzungsbedingungen", "tos"), ("Datenschutz", "privacy"), ("Impressum", "imprint") })
            {
                Menu(item);
                Assert.Equal("LegalPage: " + item, Screen);
                // Each legal page loads its path under the server's Base URL in the web view.
                Assert.Equal($"{Base}/legal/{path}", ((UrlWebViewSource)Get<WebView>("LegalWebView").Source).Url);
                Back();
            }
        }

        [Fact]
        public void LogsPage()
        {
            var title = FormsHost.Find(e => e is TitleViewHome);
            // Five taps on the Home title view open the logs page.
            for (var i = 0; i < 5; i++)
                FormsHost.Tap(title);
            FormsHost.WaitIdle();
            Assert.IsType<LogsPage>(FormsHost.VisiblePage);
            Assert.Contains("Daten werden geladen.", Get<Label>("LogsLabel").Text);
        }

        [Fact]
        public void ErrorsAndWarnings()
        {
            Tab(2);
            var events = Resolve<IEventService>();
            // Raised on the UI thread. Alerts and snackbars then show on whatever tab is visible,
            // first Info and then Home.
            FormsHost.Run(() =>
            {
                events.NotifyObserversDisplayErrorMessage("Etwas ist schiefgegangen.");
                events.NotifyObserversDisplayWarning("Bitte beachten.");
                events.NotifyObserversDisplaySnackbarMessage("Kurz gesagt.");
            });
            FormsHost.WaitIdle();
            Assert.Equal(new[] { "[Alert] Fehler: Etwas ist schiefgegangen.", "[Alert] Hinweis: Bitte beachten." }, Dialogs.Shown.TakeLast(2));
            Assert.Equal("Kurz gesagt.", Snackbar);
            Tab(0);
            FormsHost.Run(() => events.NotifyObserversDisplaySnackbarMessage("Auch auf der Übersicht."));
            FormsHost.WaitIdle();
            Assert.Equal("Auch auf der Übersicht.", Snackbar);
            // The bar hides itself after four seconds; the Home tab is left as it was found.
            Assert.True(Until(() => Snackbar == null));
        }

        [Fact]
        public void AndroidButtons()
        {
            // A renderer built for the Android context shows the button text as written, with
            // all-caps turned off.
            var renderer = (ButtonRenderer)Platform.CreateRendererWithContext(new Button { Text = "Anmelden" }, Android.App.Application.Context);
            Assert.Equal("Anmelden", renderer.Control.Text);
            Assert.False(renderer.Control.AllCaps);
        }
    }
}
