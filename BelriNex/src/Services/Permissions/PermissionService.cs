/*
 * Location permission calls go straight to Xamarin.Essentials and ask for the LocationAlways
 * level. The error report consent is kept as a nullable bool under one secure-storage key, so
 * three states can be told apart: unset (null), allowed and refused.
 * IsErrorReportSendingAllowedSet tells whether any answer was stored, and clearing brings the key
 * back to unset.
 */
using System.Threading.Tasks;
using BelriNex.Services.Storage;
using Xamarin.Essentials;

namespace BelriNex.Services.Permissions
{
	/// <summary>
	/// Location permission through the device; the error report consent in the secure storage.
	/// </summary>
	public class PermissionService : IPermissionService
	{
		private const string ErrorReportSendingAllowedStorageKey = "error_report_sending_allowed_storage";
		private readonly ISecureStorageProvider _storage;

		public PermissionService(ISecureStorageProvider storage)
		{
			_storage = storage;
		}

		public Task<PermissionStatus> CheckStatusLocationPermissionAsync() => Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.LocationAlways>();

		public Task<PermissionStatus> RequestLocationPermissionAsync() => Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationAlways>();

		/// <summary>
		/// False when never answered.
		/// </summary>
		public async Task<bool> IsErrorReportSendingAllowed() => await _storage.Get<bool?>(ErrorReportSendingAllowedStorageKey) == true;

		/// <summary>
		/// True for a stored false as well; only a missing key gives false.
		/// </summary>
		public async Task<bool> IsErrorReportSendingAllowedSet() => await _storage.Get<bool?>(ErrorReportSendingAllowedStorageKey) != null;

		public Task SetErrorReportSendingAllowed(bool allowed) => _storage.Store<bool?>(ErrorReportSendingAllowedStorageKey, allowed);

		public Task ClearErrorReportSendingAllowed() => _storage.Clear(ErrorReportSendingAllowedStorageKey);
	}
}
