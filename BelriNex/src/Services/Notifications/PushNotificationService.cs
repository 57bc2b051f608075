/*
 * Registers this device for push notifications with the server. The device token is kept in secure
 * storage under one key and, when present, uploaded with a platform identifier through the app
 * service. The platform-specific token source is resolved through the Xamarin.Forms
 * DependencyService, and on Android EnsureRegistration asks it for a token when none is stored.
 * Upload failures are caught and passed to the error handler.
 */
using BelriNex.Exceptions;
using BelriNex.Models;
using BelriNex.Resx;
using BelriNex.Services.Domain;
using BelriNex.Services.Logging;
using BelriNex.Services.Networking;
using BelriNex.Services.Storage;
using System;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelriNex.Services.Notifications
{
    public class PushNotificationService : IPushNotificationService
    {
        private readonly ISecureStorageProvider _storage;
        private readonly IAppService _appService;
        private readonly IErrorHandler _errorHandler;
        private readonly IAppLogger _appLogger;
        private readonly ITokenService _tokenService;
        private const string DeviceTokenStorageKey = "deviceToken";
        private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));

        public PushNotificationService(ISecureStorageProvider storage, IAppService appService, IErrorHandler errorHandler, IAppLogger appLogger)
        {
            _storage = storage;
            _appService = appService;
            _errorHandler = errorHandler;
            _appLogger = appLogger;
            // Resolved at construction. If no implementation is registered for the platform, this
            // field is null, and the Android request below then fails inside its try and is
            // ignored.
            _tokenService = DependencyService.Get<ITokenService>(); // Platformabhängig geladen
        }

        private string GetPushNotificationPlatformIdentifier()
        {
            // Any platform other than iOS, including Android, is reported as "android".
            if (Device.RuntimePlatform == "iOS")
                return "ios";

            return "android";
        }

        public async Task EnsureRegistration()
        {
            // Letzte Chance für Android sich ein Token zu holen, sonst muss der Nutzer zuerst starten
            if (Device.RuntimePlatform == Device.Android)
            {
                // Only Android fetches a token here, and only when none is stored. A null or blank
                // result is not stored, and any exception is ignored, so the method carries on to
                // the check below.
                if (!await HasDeviceToken())
                {
                    try
                    {
                        _appLogger.WriteLog("Versuche Geräte-Token zu ermitteln.");
                        var tokenFromDevice = await _tokenService.RequestTokenAsync();

                        if (!string.IsNullOrWhiteSpace(tokenFromDevice))
                        {
                            await StoreDeviceToken(tokenFromDevice);
                        }
                    }
                    catch (Exception)
                    {
                        // Non Fatal Error
                    }
                }
            }

            // Checked again because the Android branch may just have stored a token; without one,
            // nothing is uploaded.
            if (!await HasDeviceToken())
            {
                _appLogger.WriteLog("Keine Geräte-Token für Push-Nachrichten.");
                return;
            }

            // Token mit Server abgleichen
            var devicePlatformIdentifier = GetPushNotificationPlatformIdentifier();
            var deviceToken = await GetDeviceToken();
            // Runs on every call that finds a token, so the server receives the same token again
            // each time.
            await UploadToken(devicePlatformIdentifier, deviceToken);
        }

        public async Task RemovePushToken()
        {
            var tokenModel = new PushTokenModel();
            tokenModel.DevicePlatform = GetPushNotificationPlatformIdentifier();

            try
            {
                _appLogger.WriteLog("Entferne Geräte-Token von Server.");
            }
            catch (NoInternetConnectionException)
            {
                _errorHandler.DisplayException(_rm.GetString("ErrorRemovePushTokenNoInternet"));
            }
            catch (Exception exception)
            {
                await _errorHandler.HandleException(exception, _rm.GetString("ErrorRemovePushUnspecific"));
            }
        }

        private async Task UploadToken(string platform, string deviceToken)
        {
            // Both checks also reject whitespace. They cannot fire when called from
            // EnsureRegistration, because a blank stored token returns early there.
            if (string.IsNullOrWhiteSpace(platform))
            {
                throw new ArgumentNullException(nameof(platform));
            }

            if (string.IsNullOrWhiteSpace(deviceToken))
            {
                throw new ArgumentNullException(nameof(deviceToken));
            }

            var tokenModel = new PushTokenModel
            {
                DevicePlatform = platform,
                PushToken = deviceToken
            };

            try
            {
                _appLogger.WriteLog("Sende Geräte-Token zum Server.");
                await _appService.SetPushToken(tokenModel);
            }
            catch (NoInternetConnectionException)
            {
                // A missing connection only shows a short error without reporting. Any other
                // failure is reported when allowed and shown with a generic message, and neither
                // case is rethrown.
                _errorHandler.DisplayException(_rm.GetString("ErrorSetPushTokenNoInternet"));
            }
            catch (Exception exception)
            {
                await _errorHandler.HandleException(exception, _rm.GetString("ErrorSetPushUnspecific"));
            }
        }

        public async Task StoreDeviceToken(string deviceToken)
        {
            // Replaces any token stored before under the same key. Blank input throws before
            // anything is logged or stored.
            if (string.IsNullOrWhiteSpace(deviceToken))
            {
                throw new ArgumentNullException(nameof(deviceToken));
            }

            _appLogger.WriteLog("Geräte-Token wird gespeichert.");
            await _storage.Store(DeviceTokenStorageKey, deviceToken);
        }

        private async Task<string> GetDeviceToken()
        {
            return await _storage.Get<string>(DeviceTokenStorageKey);
        }

        private async Task<bool> HasDeviceToken()
        {
            // A null or whitespace stored value counts as no token.
            return !string.IsNullOrWhiteSpace(await GetDeviceToken());
        }
    }
}
