/*
 * Adapts the shared plugin geolocator to IGeolocation. Accuracy and listening state pass straight
 * through to CrossGeolocator.Current, and its position and error events are re-raised from this
 * object's own events with the original sender and arguments. StartListeningAsync attaches the
 * forwarding handlers and StopListeningAsync detaches them, so subscribers only hear events
 * between a start and the next stop.
 */
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;

namespace BelriNex.Services.Location
{
    public class Geolocation : IGeolocation
    {
        /// <summary>
        /// Static, so every Geolocation instance drives the same underlying geolocator, while each
        /// instance still attaches its own forwarding handlers.
        /// </summary>
        private static readonly IGeolocator _geolocator = CrossGeolocator.Current;

        public Geolocation()
        {
        }

        /// <inheritdoc/>
        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <inheritdoc/>
        public event EventHandler<PositionErrorEventArgs> PositionError;

        /// <inheritdoc/>
        public double DesiredAccuracy { get => _geolocator.DesiredAccuracy; set => _geolocator.DesiredAccuracy = value; }

        /// <inheritdoc/>
        public bool IsListening => _geolocator.IsListening;

        /// <inheritdoc/>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            // Unsubscribes first, so a second start without a stop still delivers each event once.
            _geolocator.PositionChanged -= OnGeolocatorPositionChanged;
            _geolocator.PositionError -= OnGeolocatorPositionError;
            _geolocator.PositionChanged += OnGeolocatorPositionChanged;
            _geolocator.PositionError += OnGeolocatorPositionError;

            return _geolocator.StartListeningAsync(minimumTime, minimumDistance, includeHeading, listenerSettings);
        }

        /// <inheritdoc/>
        public Task<bool> StopListeningAsync()
        {
            // The handlers are detached before the stop, so no events are forwarded while or after
            // the plugin shuts down.
            _geolocator.PositionChanged -= OnGeolocatorPositionChanged;
            _geolocator.PositionError -= OnGeolocatorPositionError;

            return _geolocator.StopListeningAsync();
        }

        private void OnGeolocatorPositionChanged(object sender, PositionEventArgs args)
        {
            PositionChanged?.Invoke(sender, args);
        }

        private void OnGeolocatorPositionError(object sender, PositionErrorEventArgs args)
        {
            PositionError?.Invoke(sender, args);
        }
    }
}
