/*
 * Reports exceptions to the crash pipeline: each CaptureException records the exception with
 * ExceptionHandler, then hands it to Java's default uncaught-exception handler as though it had
 * been thrown on the current thread.
 */
using System;
namespace BelriNex.Droid.PlatformImplementations
{
    using Java.Lang;
    using Microsoft.AppCenter.Exceptions;

    using BelriNex.Exceptions;
    using BelriNex.OperatingSystem;
    using BelriNex.Providers;

    using Thread = Java.Lang.Thread;

    public class HockeySDKAppCenterLoggingSystem : ILoggingSystem
    {
        public void CaptureException(Exception ex)
        {
            ExceptionHandler.AddException(ex);
#pragma warning disable 618
            // The handler receives the current thread and the exception.
            Thread.DefaultUncaughtExceptionHandler.UncaughtException(Thread.CurrentThread(), ex);
#pragma warning restore 618
        }

        public void CaptureException(Exception ex, ISentryCallback callback)
        {
            ExceptionHandler.AddException(ex);
            // This overload also registers the callback with ExceptionHandler before the default
            // handler is invoked.
            ExceptionHandler.AddCrashCallback(callback);
#pragma warning disable 618
            Thread.DefaultUncaughtExceptionHandler.UncaughtException(Thread.CurrentThread(), ex);
#pragma warning restore 618
        }

        public void CaptureMessage(string message)
        {
        }
    }
}
