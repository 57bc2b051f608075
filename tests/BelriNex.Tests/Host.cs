using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Autofac;
using BelriNex.Utils;
using BelriNex.Server;
using Xamarin.Forms;
using Xunit;
using MainPage = BelriNex.Views.Pages.MainPage;

namespace BelriNex.Tests
{
    /// <summary>Records what is written to a console stream.</summary>
    public sealed class Recorder : TextWriter
    {
        private readonly StringBuilder _all = new StringBuilder();
        public override Encoding Encoding => Encoding.UTF8;
        public override void Write(char value) { lock (_all) _all.Append(value); }
        public override void Write(string value) { lock (_all) _all.Append(value); }
        public int Mark => Text.Length;
        public string Text { get { lock (_all) return _all.ToString(); } }
        public string Since(int mark) => Text.Substring(mark);
    }

    /// <summary>
    /// One stand-in server and one app for the whole process: the app is started as Android's launcher starts it, its first
    /// start (consent dialog, sign-in) is walked through, and each test begins from the Home tab of the signed-in app.
    /// </summary>
    public static class Host
    {
        public static readonly string Storage = Directory.CreateTempSubdirectory("belrinex-").FullName;
        public static readonly Recorder Out = new Recorder(), Err = new Recorder();
        public static readonly ServerSettings Settings = new ServerSettings { Url = "http://127.0.0.1:0" };
        public static readonly string Base;
        public static Microsoft.AspNetCore.Builder.WebApplication ServerApp;
        /// <summary>The screens of the first start: after start, after accepting the consent dialog, after signing in.</summary>
        public static readonly string[] FirstStart;
        private static readonly HttpClient Http = new HttpClient();

        static Host()
        {
            // The app blocks pool threads (waiting for its dialog); enough threads keep the waits short.
            ThreadPool.SetMinThreads(32, 32);
            Console.SetOut(Out);
            Console.SetError(Err);
            Environment.SetEnvironmentVariable("ESSENTIALS_STORAGE_DIR", Storage);
            Base = (ServerApp = StandInServer.Start(Settings)).Urls.First();
            Environment.SetEnvironmentVariable("BELRINEX_API_URL", Base + "/");
            Environment.SetEnvironmentVariable("BELRINEX_AUTHORITY_URL", Base);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(Storage, true);
            var context = Android.App.Application.Context;
            context.StartActivity(new Intent(context, typeof(BelriNex.Droid.MainActivity)));
            FormsHost.WaitIdle();
            var start = Screen;
            Tap("PositiveButton");
            var login = Screen;
            SignIn();
            FirstStart = new[] { start, login, Screen };
        }

        public static MainPage Main => FormsHost.Run(() => (MainPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).RootPage);
        public static ConsoleUserDialogs Dialogs => (ConsoleUserDialogs)UserDialogs.Instance;
        /// <summary>The visible page's screen, without the icon font's glyphs.</summary>
        public static string Screen => Regex.Replace(FormsHost.Screen(), "[\uE000-\uF8FF]", "");

        /// <summary>Back to the known state: online, attendant, no modal page, each tab at its root, first group, Home tab.</summary>
        public static void Reset()
        {
            Offline(false);
            Environment.SetEnvironmentVariable("ESSENTIALS_LOCATION_PERMISSION", null);
            Settings.User = "attendant";
            var main = Main;
            // Pushed pages (also what a test that failed midway left open), then the first group and the Home tab.
            FormsHost.Run(() =>
            {
                FormsHost.VisiblePages.Select(p => p.Navigation.PopToRootAsync(false)).ToList();
                var groups = (TabbedPage)((NavigationPage)main.Children[1]).RootPage;
                groups.CurrentPage = groups.Children[0];
                main.CurrentPage = main.Children[0];
            });
            FormsHost.WaitIdle();
            foreach (var id in new[] { "PositiveButton", "LogoutButton" })
                if (FormsHost.Find(id) is Button)
                    Tap(id);
            if (FormsHost.Find("LoginButton") is Button)
                SignIn();
        }

        public static T Resolve<T>() => DependencyInjection.Container.Resolve<T>();

        public static T Get<T>(string automationId) where T : Element => (T)FormsHost.Find(automationId);

        /// <summary>The visible page and everything on it.</summary>
        public static List<Element> All() => FormsHost.Run(() => Tree(FormsHost.VisiblePage).ToList());

        private static IEnumerable<Element> Tree(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Tree));

        public static void Back() { FormsHost.Run(() => FormsHost.VisiblePage.Navigation.PopAsync(false)); FormsHost.WaitIdle(); }

        /// <summary>Signs in from the LoginPage and waits for the page to leave (the first sign-in takes long between its requests).</summary>
        public static void SignIn()
        {
            var login = FormsHost.VisiblePage;
            Tap("LoginButton");
            Until(() => FormsHost.VisiblePage != login, 20);
            FormsHost.WaitIdle();
        }

        public static void Tap(string automationId) { FormsHost.Tap(automationId); FormsHost.WaitIdle(); }

        public static void Tap(Element element) { FormsHost.Tap(element); FormsHost.WaitIdle(); }

        /// <summary>Taps the visible toolbar item with that text.</summary>
        public static void Menu(string text) => Tap(FormsHost.Find(e => e is ToolbarItem t && t.Text == text));

        /// <summary>Chooses a tab of the main page (0 Home, 1 Visit, 2 Info) or of the visible tabbed page, as a finger would.</summary>
        public static void Tab(int index, TabbedPage page = null)
        {
            page ??= Main;
            FormsHost.Run(() => page.CurrentPage = page.Children[index]);
            FormsHost.WaitIdle();
        }

        public static void Offline(bool offline) => Environment.SetEnvironmentVariable("ESSENTIALS_NETWORK_ACCESS", offline ? "None" : null);

        public static void Logout() { Tab(1); Menu("Abmelden"); }

        /// <summary>A value the app keeps in the phone's secure storage (JSON), or null.</summary>
        public static string Stored(string key, string dir = null)
        {
            var file = Path.Combine(dir ?? Storage, "xamarinessentials.securestorage.json");
            return File.Exists(file) ? (string)JsonNode.Parse(File.ReadAllText(file))[key] : null;
        }

        /// <summary>The server's data as the signed-in attendant sees it, read with the app's stored access token.</summary>
        public static JsonNode Data() => JsonNode.Parse(Send(HttpMethod.Get, "v2/app").Content.ReadAsStringAsync().Result);

        public static HttpResponseMessage Send(HttpMethod method, string path)
        {
            var request = new HttpRequestMessage(method, Base + "/" + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", (string)JsonNode.Parse(Stored("user_storage"))["AccessToken"]);
            return Http.Send(request);
        }

        /// <summary>The server's State of the street or visit with this id.</summary>
        public static int State(string id) => (int?)Item(Data(), id)?["State"] ?? 0;

        /// <summary>The object with this Id anywhere in node.</summary>
        public static JsonNode Item(JsonNode node, string id) => node switch
        {
            JsonObject o when (string)(o["Id"] as JsonValue) == id => o,
            JsonObject o => o.Select(p => Item(p.Value, id)).FirstOrDefault(x => x != null),
            JsonArray a => a.Select(x => Item(x, id)).FirstOrDefault(x => x != null),
            _ => null
        };

        /// <summary>Waits up to seconds for condition to hold; tells whether it does.</summary>
        public static bool Until(Func<bool> condition, int seconds = 5)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < seconds)
                Thread.Sleep(50);
            return condition();
        }

        /// <summary>
        /// Starts the built example (a second start of the app, as Android's launcher starts it) on a copy of the device's
        /// storage that prepare changes first; check may read the copy afterwards. Returns the screen the example prints.
        /// </summary>
        public static string SecondStart(Action<string> prepare, Action<string> check = null)
        {
            var dir = Directory.CreateTempSubdirectory("belrinex-").FullName;
            try
            {
                foreach (var file in Directory.GetFiles(Storage))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                prepare(dir);
                var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
                var example = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../example/bin", configuration, "net10.0/example.dll"));
                var start = new ProcessStartInfo("dotnet", $"\"{example}\"") { RedirectStandardOutput = true, RedirectStandardError = true };
                start.Environment["ESSENTIALS_STORAGE_DIR"] = dir;
                using var process = Process.Start(start);
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output + error.Result);
                check?.Invoke(dir);
                return output;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>Changes (or with null removes) one value in the secure storage file of dir.</summary>
        public static void Store(string dir, string key, string value)
        {
            var file = Path.Combine(dir, "xamarinessentials.securestorage.json");
            var all = JsonNode.Parse(File.ReadAllText(file));
            if (value == null)
                all.AsObject().Remove(key);
            else
                all[key] = value;
            File.WriteAllText(file, all.ToJsonString());
        }
    }
}
