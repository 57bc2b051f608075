// Stands in for SharpRaven (the error-report service's client): each captured event becomes one line on standard error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharpRaven.Data;
using SharpRaven.Logging;

namespace SharpRaven.Data
{
    public enum ErrorLevel { Error, Info }

    public class SentryEvent
    {
        public SentryEvent(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class SentryMessage { }
    public class Requester { }
    public class Dsn { }
    public class Breadcrumb { }
}

namespace SharpRaven.Logging
{
    public interface IScrubber { }
}

namespace SharpRaven
{
    public interface IRavenClient
    {
        Func<Requester, Requester> BeforeSend { get; set; }
        bool Compression { get; set; }
        Dsn CurrentDsn { get; }
        string Environment { get; set; }
        bool IgnoreBreadcrumbs { get; set; }
        string Logger { get; set; }
        IScrubber LogScrubber { get; set; }
        string Release { get; set; }
        IDictionary<string, string> Tags { get; }
        TimeSpan Timeout { get; set; }
        void AddTrail(Breadcrumb breadcrumb);
        string Capture(SentryEvent @event);
        string CaptureException(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null);
        string CaptureMessage(SentryMessage message, ErrorLevel level = ErrorLevel.Info, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null);
        void RestartTrails();
        Task<string> CaptureAsync(SentryEvent @event);
        Task<string> CaptureExceptionAsync(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null);
        Task<string> CaptureMessageAsync(SentryMessage message, ErrorLevel level = ErrorLevel.Info, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null);
        string CaptureEvent(Exception e);
        string CaptureEvent(Exception e, Dictionary<string, string> tags);
    }

    public class RavenClient : IRavenClient
    {
        /// <summary>The DSN names the project events would go to; here they go to standard error.</summary>
        public RavenClient(string dsn)
        {
        }

        /// <summary>
        /// BeforeSend, Compression, Environment, IgnoreBreadcrumbs, Logger, LogScrubber and Timeout
        /// are only stored in this stub, and Capture reads none of them; SharpRaven applies them
        /// when it builds and sends an event.
        /// </summary>
        public Func<Requester, Requester> BeforeSend { get; set; }
        public bool Compression { get; set; }
        /// <summary>
        /// Throws in this stub, whereas SharpRaven's RavenClient returns the Dsn parsed from the
        /// constructor's string.
        /// </summary>
        public Dsn CurrentDsn => throw new NotSupportedException();
        public string Environment { get; set; }
        public bool IgnoreBreadcrumbs { get; set; }
        public string Logger { get; set; }
        public IScrubber LogScrubber { get; set; }
        public string Release { get; set; }
        public IDictionary<string, string> Tags { get; } = new Dictionary<string, string>();
        public TimeSpan Timeout { get; set; }

        /// <summary>Writes the event as one line to standard error and returns its new id.</summary>
        public string Capture(SentryEvent @event)
        {
            var id = Guid.NewGuid().ToString("N");
            var e = @event.Exception;
            var tags = string.Join(", ", Tags.Select(t => $"{t.Key}={t.Value}"));
            var line = $"[Sentry {id}] {e?.GetType().FullName}: {e?.Message} release={Release} tags={{{tags}}}";
            Console.Error.WriteLine(line.Replace("\r", " ").Replace("\n", " "));
            return id;
        }

        public Task<string> CaptureAsync(SentryEvent @event) => Task.FromResult(Capture(@event));

        /// <summary>
        /// These throw NotSupportedException in this stub, as does CaptureEvent with tags below,
        /// whereas SharpRaven records breadcrumbs, resets them and sends exceptions and messages.
        /// </summary>
        public void AddTrail(Breadcrumb breadcrumb) => throw new NotSupportedException();
        public string CaptureException(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null) => throw new NotSupportedException();
        public string CaptureMessage(SentryMessage message, ErrorLevel level = ErrorLevel.Info, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null) => throw new NotSupportedException();
        public void RestartTrails() => throw new NotSupportedException();
        public Task<string> CaptureExceptionAsync(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null) => throw new NotSupportedException();
        public Task<string> CaptureMessageAsync(SentryMessage message, ErrorLevel level = ErrorLevel.Info, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null) => throw new NotSupportedException();
        public string CaptureEvent(Exception e) => Capture(new SentryEvent(e));
        public string CaptureEvent(Exception e, Dictionary<string, string> tags) => throw new NotSupportedException();
    }
}
