/*
 * Declares asynchronous toggling, stopping and conditional restarting of location tracking.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Location
{
	public interface ILocationTrackingService
	{
		Task ToggleTracking();

		Task StopTracking();

		Task RestartTrackingIfPreviouslyRunning();
	}
}
