/*
 * Declares checking and requesting location permission as Xamarin.Essentials statuses. It also
 * declares reading, checking whether set, storing and clearing the error-report sending
 * preference.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BelriNex.Services.Permissions
{
	public interface IPermissionService
	{
		Task<PermissionStatus> CheckStatusLocationPermissionAsync();

		Task<PermissionStatus> RequestLocationPermissionAsync();

		Task<bool> IsErrorReportSendingAllowed();

		Task<bool> IsErrorReportSendingAllowedSet();

		Task SetErrorReportSendingAllowed(bool allowed);

		Task ClearErrorReportSendingAllowed();
	}
}
