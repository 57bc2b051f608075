/*
 * Imitates location tracking without using the device. It keeps only an in-memory on/off flag and
 * announces each change through the event service, so observers receive the same tracking-state
 * events that real tracking sends.
 */
using BelriNex.Services.Notifications;
using System.Threading.Tasks;

namespace BelriNex.Services.Location
{
    public class MockLocationTrackingService : ILocationTrackingService
    {
        private bool _isTrackingActive;
        /// <summary>
        /// Static, so the event service from the latest construction is used by all instances.
        /// </summary>
        private static IEventService _eventService;

        public MockLocationTrackingService(IEventService eventService)
        {
            _eventService = eventService;
        }

        public Task ToggleTracking()
        {
            if (_isTrackingActive)
            {
                _isTrackingActive = false;
                _eventService.NotifyObserversTrackingStateChanged(false);
            }
            else
            {
                _isTrackingActive = true;
                _eventService.NotifyObserversTrackingStateChanged(true);
            }
            return Task.CompletedTask;
        }

        public Task StopTracking()
        {
            // Announces false even if tracking was already off.
            _isTrackingActive = false;
            _eventService.NotifyObserversTrackingStateChanged(false);
            return Task.CompletedTask;
        }

        public Task RestartTrackingIfPreviouslyRunning()
        {
            return Task.CompletedTask;
        }
    }
}
