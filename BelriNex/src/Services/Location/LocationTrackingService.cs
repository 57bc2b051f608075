/*
 * Runs the app's background location tracking. A toggle or restart checks location permission and
 * requests it if needed, then starts the geolocator and stores an end time twelve hours ahead in
 * secure storage. Each position update compares that end time with the clock and either stops
 * tracking or sends the coordinates to the app service on the main thread. Errors and missing
 * connectivity become snackbar messages through the event service. StopTracking writes an end time
 * of 0, and RestartTrackingIfPreviouslyRunning reads that value to decide whether to resume.
 */
using BelriNex.Exceptions;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Services.Connectivity;
using BelriNex.Services.Domain;
using BelriNex.Services.Logging;
using BelriNex.Services.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Services.Permissions;
using BelriNex.Services.Storage;
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Geolocator.Abstractions;
using System.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriNex.Services.Location
{
    public class LocationTrackingService : ILocationTrackingService
    {
        private const string TrackingEndTimeStorageKey = "tracking_end_time_storage";
        private readonly ISecureStorageProvider _storage;
        /// <summary>
        /// These dependencies are static but are assigned in the constructor, so every instance
        /// uses whatever the most recently constructed one was given.
        /// </summary>
        private static IEventService _eventService;
        private static IErrorHandler _errorHandler;
        private static IAppService _appService;
        private static IConnectivity _connectivity;
        private static IGeolocation _geolocation;
        private static IPermissionService _permissionService;
        private static IAppLogger _appLogger;
        private static IUserDialogs _dialogs;
        private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));
        

        public LocationTrackingService(ISecureStorageProvider storage, IErrorHandler errorHandler, IAppService appService, IEventService eventService, IConnectivity connectivity, IGeolocation geolocation, IPermissionService permissionService, IAppLogger appLogger, IUserDialogs dialogs)
        {
            _storage = storage;
            _eventService = eventService;
            _errorHandler = errorHandler;
            _appService = appService;
            _connectivity = connectivity;
            _geolocation = geolocation;
            _permissionService = permissionService;
            _appLogger = appLogger;
            _dialogs = dialogs;
            
            // Set before any start, so each later StartListeningAsync call uses this accuracy.
            _geolocation.DesiredAccuracy = 10.0;
        }

        public async Task ToggleTracking()
        {
            // Decides by the live listening state, not by the stored end time, so an expired
            // tracker that is still listening gets stopped rather than restarted.
            if (GetIsTrackerRunning())
            {
                await StopTracking();
            }
            else
            {
                await CheckPermission();
            }
        }

        public async Task StopTracking()
        {
            _appLogger.WriteLog("Standortermittlung wird angehalten.");
            // Written first because a 0 end time is always in the past, so WasTrackingRunning
            // reports false afterwards, and a position callback that reads the end time after this
            // calls StopTracking instead of sending.
            await SetTrackingEndTime(0);

            await _geolocation.StopListeningAsync();
            _geolocation.PositionChanged -= GeolocatorOnPositionChanged;
            _geolocation.PositionError -= GeolocatorOnPositionError;

            NotifyCurrentTrackingState();
        }

        public async Task RestartTrackingIfPreviouslyRunning()
        {
            // Resumes only when the stored end time lies in the future. A PermissionException from
            // SetupTracking is swallowed, so a missing permission at this point just leaves
            // tracking off, while other exceptions still propagate.
            if (await WasTrackingRunning())
            {
                try
                {
                    await CheckPermission();
                }
                catch (Xamarin.Essentials.PermissionException)
                {
                }
            }
        }

        private async Task CheckPermission()
        {
            _appLogger.WriteLog("Prüfe ob Standortermittlung erlaubt ist.");
            var status = await _permissionService.CheckStatusLocationPermissionAsync();

            // && binds tighter than ||, so this reads (Unknown on iOS) or (Denied on Android).
            // Every other combination, for example Denied on iOS or Granted anywhere, goes
            // straight to SetupTracking with the current status.
            if (status == PermissionStatus.Unknown && Device.RuntimePlatform == "iOS" || status == PermissionStatus.Denied && Device.RuntimePlatform == "Android")
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // On Android the user is asked first, and cancelling returns without
                    // requesting permission, starting tracking or throwing.
                    bool answer = await _dialogs.ConfirmAsync(
                        _rm.GetString("AndroidConfirmDialogUseLocationMessage"),
                        _rm.GetString("AndroidConfirmDialogUseLocationTitle"),
                        _rm.GetString("AndroidConfirmDialogUseLocationOk"),
                        _rm.GetString("AndroidConfirmDialogUseLocationCancel"));

                    if (!answer)
                    {
                        return;
                    }
                }

                await RequestPermission();
            }
            else
            {
                await SetupTracking(status);
            }
        }

        private async Task RequestPermission()
        {
            _appLogger.WriteLog("Frage Rechte zur Standortermittlung an.");
            var status = await _permissionService.RequestLocationPermissionAsync();
            await SetupTracking(status);
        }

        private async Task SetupTracking(PermissionStatus status)
        {
            // Only Denied and Disabled stop here. Any other status, including Unknown and
            // Restricted, falls through and tracking is attempted.
            switch (status)
            {
                case PermissionStatus.Denied:
                case PermissionStatus.Disabled:
                    _appLogger.WriteLog("Keine Rechte zur Standortermittlung erteilt.");
                    throw new Xamarin.Essentials.PermissionException("Permission to access location has not been granted.");
            }

            _appLogger.WriteLog("Besitze immer Rechte zur Standortermittlung.");
            // Unsubscribes first, so a start that failed or is repeated never adds the handlers twice.
            _geolocation.PositionChanged -= GeolocatorOnPositionChanged;
            _geolocation.PositionError -= GeolocatorOnPositionError;
            _geolocation.PositionChanged += GeolocatorOnPositionChanged;
            _geolocation.PositionError += GeolocatorOnPositionError;

            // Updates are requested at most every 300 seconds and at a minimum distance of 50,
            // with heading and background updates on and automatic pausing off.
            var isListening = await _geolocation.StartListeningAsync(TimeSpan.FromSeconds(300), 50, true, new ListenerSettings
            {
                ActivityType = ActivityType.Other,
                AllowBackgroundUpdates = true,
                PauseLocationUpdatesAutomatically = false
                
            });
            // When the plugin reports it is not listening, nothing is logged, no state is
            // announced and no end time is stored, and the handlers attached above stay
            // subscribed.
            if(isListening)
            {
                _appLogger.WriteLog("Standortermittlung wird gestartet.");
                NotifyCurrentTrackingState();
                // 12 hours in milliseconds is 1000 * 60 * 60 * 12 = 43,200,000, so a start at
                // 1,700,000,000,000 ms stores 1,700,043,200,000.
                var trackingEndTime = DateTimeOffset.Now.ToUnixTimeMilliseconds() + 1000 * 60 * 60 * 12;
                await SetTrackingEndTime(trackingEndTime);
            }
            
        }

        /// <summary>
        /// This handler is async void, so an exception from storage or from StopTracking here is
        /// not observed by any caller. The snackbar below is shown even when this call has just
        /// stopped tracking.
        /// </summary>
        private async void GeolocatorOnPositionError(object sender, PositionErrorEventArgs e)
        {
            // stop tracking if time passed
            if (await GetTrackingEndTime() < DateTimeOffset.Now.ToUnixTimeMilliseconds())
            {
                await StopTracking();
            }

            _eventService.NotifyObserversDisplaySnackbarMessage(_rm.GetString("InformationGetLocationError"));
            _appLogger.WriteLog("Fehler bei der Standortermittlung.");
        }

        private async void GeolocatorOnPositionChanged(object sender, PositionEventArgs e)
        {
            // stop tracking if time passed
            if (await GetTrackingEndTime() < DateTimeOffset.Now.ToUnixTimeMilliseconds())
            {
                await StopTracking();
            }
            else
            {
                // The upload and its UI messages run on the main thread, and this handler returns
                // before the send finishes.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Only full or constrained internet access counts as online. Any other
                        // state becomes a NoInternetConnectionException, which the catch below
                        // reports.
                        if (_connectivity.NetworkAccess != NetworkAccess.Internet && _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
                        {
                            throw new NoInternetConnectionException();
                        }

                        _appLogger.WriteLog("Standort wurde ermittelt: " + PositionToFormattedString(e.Position));
                        await SendLocation(e.Position);
                    }
                    catch (NoInternetConnectionException)
                    {
                        _appLogger.WriteLog("Standort konnte nicht übertragen werden - Keine Internetverbindung.");
                        _eventService.NotifyObserversDisplaySnackbarMessage(_rm.GetString("InformationSendLocationError") + _rm.GetString("InformationSendLocationErrorReasonNoInternet"));
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is logged, handed to the error handler without a
                        // display message, and then shown as the generic send-error snackbar.
                        _appLogger.WriteLog("Standort konnte nicht übertragen werden - " + ex.Message);
                        await _errorHandler.HandleException(ex);
                        _eventService.NotifyObserversDisplaySnackbarMessage(_rm.GetString("InformationSendLocationError"));
                    }
                });
            }
        }

        private async Task<bool> WasTrackingRunning()
        {
            // The comparison is strictly greater than now, so both a stored 0 from StopTracking
            // and an end time that has passed read as not running.
            return await GetTrackingEndTime() > DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        private async Task<long> GetTrackingEndTime()
        {
            return await _storage.Get<long>(TrackingEndTimeStorageKey);
        }

        private async Task SetTrackingEndTime(long trackingEndTime)
        {
            await _storage.Store(TrackingEndTimeStorageKey, trackingEndTime);
        }

        private bool GetIsTrackerRunning()
        {
            return _geolocation.IsListening;
        }

        private void NotifyCurrentTrackingState()
        {
            _eventService.NotifyObserversTrackingStateChanged(_geolocation.IsListening);
        }

        private async Task SendLocation(Plugin.Geolocator.Abstractions.Position position)
        {
            // Only latitude and longitude are sent; the position's timestamp appears only in the
            // log line.
            var gpsCoordinates = new GeocoordinateModel
            {
                Latitude = position.Latitude,
                Longitude = position.Longitude
            };

            await _appService.SetLocation(gpsCoordinates);
           
            _appLogger.WriteLog(DateTimeOffset.Now, "Standort wurde übermittelt: " + PositionToFormattedString(position));
        }

        private string PositionToFormattedString(Plugin.Geolocator.Abstractions.Position position)
        {
            // Produces for example "(52.5; 13.4) von " followed by the timestamp, converted to
            // local time and written in the current culture's general date and long time format.
            return $"({position.Latitude}; {position.Longitude}) von {position.Timestamp.LocalDateTime.ToString("G")}";
        }
    }
}
