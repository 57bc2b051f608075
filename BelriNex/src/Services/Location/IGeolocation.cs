/*
 * Wraps a geolocator behind an interface. Callers set DesiredAccuracy and start listening with a
 * minimum time and distance between updates. They then receive PositionChanged or PositionError
 * events until they stop listening.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace BelriNex.Services.Location
{
	public interface IGeolocation
	{
		event EventHandler<PositionEventArgs> PositionChanged;
		event EventHandler<PositionErrorEventArgs> PositionError;

		double DesiredAccuracy { get; set; }
		bool IsListening { get; }

		Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);

		Task<bool> StopListeningAsync();
	}
}
