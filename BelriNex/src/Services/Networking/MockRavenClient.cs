/*
 * Implements IRavenClient without sending anything. Every capture method, synchronous or async,
 * returns an empty string, and the trail methods do nothing. The settable properties are plain
 * auto-properties that only hold what is assigned, and nothing here reads them.
 */
using SharpRaven;
using SharpRaven.Data;
using SharpRaven.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriNex.Services.Networking
{
    public class MockRavenClient : IRavenClient
    {
        /// <summary>
        /// Never invoked here, so assigning a BeforeSend hook has no effect.
        /// </summary>
        public Func<Requester, Requester> BeforeSend { get; set; }
        public bool Compression { get; set; }
        /// <summary>
        /// Getter-only with no initialiser, so CurrentDsn and Tags are always null.
        /// </summary>
        public Dsn CurrentDsn { get; }
        public string Environment { get; set; }
        public bool IgnoreBreadcrumbs { get; set; }
        public string Logger { get; set; }
        public IScrubber LogScrubber { get; set; }
        public string Release { get; set; }
        public IDictionary<string, string> Tags { get; }
        public TimeSpan Timeout { get; set; }

        public void AddTrail(Breadcrumb breadcrumb)
        {
        }

        /// <summary>
        /// The SentryEvent that ErrorHandler.HandleException builds is dropped here, and the result
        /// is an empty string.
        /// </summary>
        public string Capture(SentryEvent @event)
        {
            return "";
        }

        public string CaptureException(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null)
        {
            return "";
        }

        public string CaptureMessage(SentryMessage message, ErrorLevel level = ErrorLevel.Info, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null)
        {
            return "";
        }

        public void RestartTrails()
        {
        }

        /// <summary>
        /// These return completed tasks, so awaiting them never waits or fails.
        /// </summary>
        public Task<string> CaptureAsync(SentryEvent @event)
        {
            return Task.FromResult("");
        }

        public Task<string> CaptureExceptionAsync(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null)
        {
            return Task.FromResult("");
        }

        public Task<string> CaptureMessageAsync(SentryMessage message, ErrorLevel level = ErrorLevel.Info, IDictionary<string, string> tags = null, string[] fingerprint = null, object extra = null)
        {
            return Task.FromResult("");
        }

        public string CaptureEvent(Exception e)
        {
            return "";
        }

        public string CaptureEvent(Exception e, Dictionary<string, string> tags)
        {
            return "";
        }
    }
}
