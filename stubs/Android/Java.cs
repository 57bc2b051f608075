// Stand-in for Java.Lang's Throwable, Exception and Thread (with its default uncaught-exception handler) and AppCenter's ExceptionHandler.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class Thread
    {
        private Thread(string name) { Name = name; }

        public string Name { get; }

        /// <summary>
        /// Each call gives a new wrapper named from the managed thread, so two calls never return
        /// the same object, unlike Java's Thread.currentThread().
        /// </summary>
        public static Thread CurrentThread() => new Thread(System.Threading.Thread.CurrentThread.Name ?? "Thread-" + System.Threading.Thread.CurrentThread.ManagedThreadId);

        /// <summary>The process-wide handler; by default it writes the crash report, with what ExceptionHandler holds, to standard error.</summary>
        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; } = new CrashReporter();

        public interface IUncaughtExceptionHandler
        {
            void UncaughtException(Thread thread, Throwable exception);
        }

        private class CrashReporter : IUncaughtExceptionHandler
        {
            public void UncaughtException(Thread thread, Throwable exception)
            {
                var (exceptions, callbacks) = Microsoft.AppCenter.Exceptions.ExceptionHandler.Take();
                Console.Error.WriteLine($"FATAL EXCEPTION: {thread.Name}\n{exception}\n({exceptions.Count} recorded exception(s), {callbacks.Count} crash callback(s))");
            }
        }
    }
}

namespace Microsoft.AppCenter.Exceptions
{
    /// <summary>Holds exceptions and crash callbacks until the next crash report takes them.</summary>
    public static class ExceptionHandler
    {
        private static readonly List<Java.Lang.Exception> Exceptions = new List<Java.Lang.Exception>();
        private static readonly List<object> Callbacks = new List<object>();

        public static void AddException(Java.Lang.Exception exception) { lock (Exceptions) Exceptions.Add(exception); }

        public static void AddCrashCallback(object callback) { lock (Exceptions) Callbacks.Add(callback); }

        internal static (List<Java.Lang.Exception>, List<object>) Take()
        {
            lock (Exceptions)
            {
                var taken = (new List<Java.Lang.Exception>(Exceptions), new List<object>(Callbacks));
                Exceptions.Clear();
                Callbacks.Clear();
                return taken;
            }
        }
    }
}
