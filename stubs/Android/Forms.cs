// Stand-in for Xamarin.Forms' Android platform host: Forms.Init, the main thread, page lifecycle and the screen (as text).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Installs the host: platform services, system resources, device info, idiom, renderers and dependencies.</summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            if (IsInitialized)
                return;
            IsInitialized = true;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new string[0]);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    /// <summary>Registers a renderer (second type) for a Forms element type (first type), as the platform assembly's own does.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    /// <summary>
    /// Drives the app as its user would, for the example and the tests: work on the main thread, wait until it is idle,
    /// read the screen, find elements of the visible page by AutomationId and tap them.
    /// </summary>
    public static class FormsHost
    {
        /// <summary>Runs action on the main thread and waits for it; its exception is rethrown here.</summary>
        public static void Run(Action action) => MainLoop.Instance.Run<object>(() => { action(); return null; });

        public static T Run<T>(Func<T> func) => MainLoop.Instance.Run(func);

        /// <summary>
        /// Waits until no HTTP request is in flight and the main thread's queue has stayed empty for quietMilliseconds with
        /// no timer due within that time; rethrows what crashed the main thread meanwhile.
        /// </summary>
        public static void WaitIdle(int quietMilliseconds = 300, int timeoutSeconds = 60) => MainLoop.Instance.WaitIdle(quietMilliseconds, timeoutSeconds * 1000);

        /// <summary>The visible pages: the top modal page or MainPage, then each container's current page.</summary>
        public static IReadOnlyList<Page> VisiblePages => Run(() => PageTracker.Chain.ToList());

        public static Page VisiblePage => Run(() => PageTracker.Chain.LastOrDefault());

        /// <summary>The visible page's type and title, then the texts of its labels and [buttons] in order, one a line.</summary>
        public static string Screen() => Run(() =>
        {
            var page = PageTracker.Chain.LastOrDefault();
            if (page == null)
                return "(no page)";
            var screen = new StringBuilder($"{page.GetType().Name}: {page.Title}".TrimEnd());
            foreach (var element in Tree(page, true))
            {
                var text = element is Label label ? label.FormattedText?.ToString() ?? label.Text : element is Button button ? $"[{button.Text}]" : null;
                if (!string.IsNullOrEmpty(text) && text != "[]")
                    screen.Append('\n').Append(text);
            }
            return screen.ToString();
        });

        public static Element Find(string automationId) => Find(e => e.AutomationId == automationId);

        /// <summary>The first match on the visible page (spans of formatted labels included), then in the toolbar and title views.</summary>
        public static Element Find(Func<Element, bool> match) => Run(() =>
        {
            var chain = PageTracker.Chain.AsEnumerable().Reverse().ToList();
            return chain.Take(1).SelectMany(p => Tree(p, false))
                .Concat(chain.SelectMany(p => p.ToolbarItems))
                .Concat(chain.Select(NavigationPage.GetTitleView).Where(v => v != null).SelectMany(v => Tree(v, false)))
                .FirstOrDefault(match);
        });

        public static void Tap(string automationId) => Tap(Find(automationId) ?? throw new ArgumentException($"No element \"{automationId}\" on {VisiblePage}"));

        /// <summary>Taps element as a finger would: a button or toolbar item, else the first tap gesture at or inside it.</summary>
        public static void Tap(Element element) => Run(() =>
        {
            var target = Tree(element, true).FirstOrDefault(e => e is Button || e is MenuItem || TapGestures(e).Any())
                ?? throw new InvalidOperationException($"Nothing to tap at {element} ({element.AutomationId}): hidden or not tappable");
            if (target is VisualElement visual && !visual.IsEnabled)
                throw new InvalidOperationException($"{target} ({target.AutomationId}) is disabled");
            if (target is Button button)
                ((IButtonController)button).SendClicked();
            else if (target is MenuItem item)
                ((IMenuItemController)item).Activate();
            else
                foreach (var gesture in TapGestures(target).ToList())
                    gesture.SendTapped(ViewOf(target));
        });

        private static IEnumerable<TapGestureRecognizer> TapGestures(Element e) =>
            ((e as View)?.GestureRecognizers ?? (e as GestureElement)?.GestureRecognizers ?? new List<IGestureRecognizer>()).OfType<TapGestureRecognizer>();

        private static View ViewOf(Element e) => e as View ?? (e?.Parent == null ? null : ViewOf(e.Parent));

        private static IEnumerable<Element> Tree(Element element, bool visibleOnly)
        {
            if (visibleOnly && element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            var children = element is Label label && label.FormattedText != null
                ? label.FormattedText.Spans.Cast<Element>()
                : ((IElementController)element).LogicalChildren;
            foreach (var child in children.ToList())
                foreach (var descendant in Tree(child, visibleOnly))
                    yield return descendant;
        }
    }

    /// <summary>
    /// Raises what Android's platform raises and plain Forms does not: Start and Appearing/Disappearing for pages entering
    /// and leaving the visible chain (push, pop, modal push/pop, tab changes), and IsPlatformEnabled on each page.
    /// </summary>
    internal static class PageTracker
    {
        internal static readonly List<Page> Chain = new List<Page>();
        private static readonly HashSet<Page> Watched = new HashSet<Page>();
        private static Application _app;
        private static bool _scheduled;

        internal static void Load(Application app) => MainLoop.Instance.Enqueue(() =>
        {
            _app = app;
            app.ModalPushed += (s, e) => Schedule();
            app.ModalPopped += (s, e) => Schedule();
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Schedule(); };
            app.DescendantAdded += (s, e) => { if (e.Element is Page page) Watch(page); };
            app.SendStart();
            Schedule();
        });

        private static void Schedule()
        {
            if (_scheduled)
                return;
            _scheduled = true;
            MainLoop.Instance.Enqueue(Refresh);
        }

        private static void Watch(Page page)
        {
            if (!Watched.Add(page))
                return;
            ((IVisualElementController)page).IsPlatformEnabled = true;
            page.PropertyChanged += (s, e) => { if (e.PropertyName == "CurrentPage" || e.PropertyName == nameof(FlyoutPage.Detail)) Schedule(); };
        }

        private static void Refresh()
        {
            _scheduled = false;
            var chain = new List<Page>();
            for (var page = _app.NavigationProxy.ModalStack.LastOrDefault() ?? _app.MainPage; page != null;
                 page = (page as IPageContainer<Page>)?.CurrentPage ?? (page as FlyoutPage)?.Detail)
                chain.Add(page);
            var leaving = Chain.Except(chain).Reverse().ToList();
            Chain.Clear();
            Chain.AddRange(chain);
            foreach (var page in leaving)
                page.SendDisappearing();
            // A handler that changes the chain schedules the next refresh, which goes on from there.
            foreach (var page in chain.TakeWhile(p => !_scheduled))
            {
                Watch(page);
                page.SendAppearing();
            }
        }
    }

    /// <summary>The app's main thread: one thread working a FIFO queue, with its own SynchronizationContext, and its timers.</summary>
    internal sealed class MainLoop : SynchronizationContext
    {
        internal static readonly MainLoop Instance = new MainLoop();
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly Dictionary<object, long> _timers = new Dictionary<object, long>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly Thread _thread;
        private int _pending;
        private long _lastBusy;
        private Exception _crash;
        private readonly HttpRequests _http = new HttpRequests();

        private MainLoop()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        internal bool IsCurrent => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Run<object>(() => { d(state); return null; });

        public override SynchronizationContext CreateCopy() => this;

        internal void Enqueue(Action action)
        {
            lock (_queue)
            {
                _queue.Enqueue(action);
                _pending++;
                Monitor.Pulse(_queue);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    while (_queue.Count == 0)
                        Monitor.Wait(_queue);
                    action = _queue.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"FATAL EXCEPTION: main\n{e}");
                    _crash = _crash ?? e;
                }
                lock (_queue)
                {
                    _pending--;
                    _lastBusy = _clock.ElapsedMilliseconds;
                }
            }
        }

        internal T Run<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var done = new TaskCompletionSource<T>();
            Enqueue(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Calls callback on this thread after interval, and again after each interval while it returns true.</summary>
        internal void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var key = new object();
            Timer timer = null;
            void Arm()
            {
                lock (_queue)
                    _timers[key] = _clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds;
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
            timer = new Timer(_ => Enqueue(() =>
            {
                if (callback())
                {
                    Arm();
                    return;
                }
                lock (_queue)
                    _timers.Remove(key);
                timer.Dispose();
            }));
            Arm();
        }

        internal void WaitIdle(int quietMilliseconds, int timeoutMilliseconds)
        {
            if (IsCurrent)
                throw new InvalidOperationException("WaitIdle would block the main thread.");
            var end = _clock.ElapsedMilliseconds + timeoutMilliseconds;
            while (true)
            {
                lock (_queue)
                {
                    var now = _clock.ElapsedMilliseconds;
                    var crash = _crash;
                    _crash = null;
                    if (crash != null)
                        throw new AggregateException("The app crashed on its main thread.", crash);
                    if (_pending == 0 && _http.InFlight == 0 && now - _lastBusy >= quietMilliseconds && _timers.Values.All(due => due - now >= quietMilliseconds))
                        return;
                    if (now > end)
                        throw new TimeoutException("The main thread did not become idle.");
                }
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>Counts the HTTP requests in flight, so that waiting for idle also waits for their answers.</summary>
    internal sealed class HttpRequests : EventListener
    {
        internal int InFlight;

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            lock (this)
                InFlight = Math.Max(0, InFlight + (e.EventName == "RequestStart" ? 1 : e.EventName == "RequestStop" ? -1 : 0));
        }
    }

    internal sealed class MainLoopTicker : Ticker
    {
        private Timer _timer;
        protected override void EnableTimer() => _timer = new Timer(_ => MainLoop.Instance.Enqueue(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() => _timer?.Dispose();
    }

    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => !MainLoop.Instance.IsCurrent;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => MainLoop.Instance.Enqueue(action);
        public Ticker CreateTicker() => new MainLoopTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>Android's sizes in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Header => 14,
            NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on this device.");

        public void OpenUriAction(Uri uri) =>
            global::Android.App.Application.Context.StartActivity(new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.OriginalString)));

        public void StartTimer(TimeSpan interval, Func<bool> callback) => MainLoop.Instance.StartTimer(interval, callback);
        public void QuitApplication() => Console.WriteLine("Android: the app quits");

        /// <summary>Nothing is drawn: a view is as large as it requests.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));
    }

    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>A phone of 1080 x 1920 pixels at 420 dpi.</summary>
    internal sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);
        public override double ScalingFactor => 2.625;
    }
}
