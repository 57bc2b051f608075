namespace BelriNex.OperatingSystem
{
    using BelriNex.Providers;

    /// <summary>
    /// Reports exceptions and messages to the platform's crash reporting; takes Java exceptions, as the Android
    /// implementation (HockeySDKAppCenterLoggingSystem) hands them on as Java throwables.
    /// </summary>
    public interface ILoggingSystem
    {
        void CaptureException(Java.Lang.Exception ex);

        void CaptureException(Java.Lang.Exception ex, ISentryCallback callback);

        void CaptureMessage(string message);
    }
}

namespace BelriNex.Providers
{
    /// <summary>Handed to the crash reporting along with an exception; it calls nothing on it.</summary>
    public interface ISentryCallback
    {
    }
}
