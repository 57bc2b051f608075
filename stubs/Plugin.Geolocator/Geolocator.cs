// Stands in for Xam.Plugin.Geolocator (GPS): while listening, reports the positions listed in the file named by GEOLOCATOR_POSITIONS, one a second.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public enum ActivityType { Other }

    public class ListenerSettings
    {
        public ActivityType ActivityType { get; set; }
        public bool AllowBackgroundUpdates { get; set; }
        public bool PauseLocationUpdatesAutomatically { get; set; }
    }

    /// <summary>
    /// Holds only latitude, longitude and timestamp in this stub, whereas the plugin's Position
    /// also carries values such as altitude, accuracy, speed and heading.
    /// </summary>
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    /// <summary>
    /// Carries no error value in this stub, unlike the plugin's PositionErrorEventArgs, which
    /// reports the cause as a GeolocationError in its Error property.
    /// </summary>
    public class PositionErrorEventArgs : EventArgs
    {
    }

    public interface IGeolocator
    {
        event EventHandler<PositionEventArgs> PositionChanged;
        event EventHandler<PositionErrorEventArgs> PositionError;
        double DesiredAccuracy { get; set; }
        bool IsListening { get; }
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        private static readonly Lazy<IGeolocator> _current = new Lazy<IGeolocator>(() => new FileGeolocator());

        public static IGeolocator Current => _current.Value;
    }

    /// <summary>
    /// Reads "latitude longitude" lines (invariant culture) from GEOLOCATOR_POSITIONS and reports one a second,
    /// in order, ignoring the minimum time and distance; raises PositionError when the file cannot be read.
    /// </summary>
    public class FileGeolocator : IGeolocator
    {
        private CancellationTokenSource _listening;

        public event EventHandler<PositionEventArgs> PositionChanged;
        public event EventHandler<PositionErrorEventArgs> PositionError;

        public double DesiredAccuracy { get; set; } = 100;
        public bool IsListening => _listening != null;

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            if (_listening == null)
            {
                _listening = new CancellationTokenSource();
                var token = _listening.Token;
                Task.Run(() => ReportAsync(token));
            }
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            _listening?.Cancel();
            _listening = null;
            return Task.FromResult(true);
        }

        private async Task ReportAsync(CancellationToken token)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(Environment.GetEnvironmentVariable("GEOLOCATOR_POSITIONS"));
            }
            catch (Exception)
            {
                PositionError?.Invoke(this, new PositionErrorEventArgs());
                return;
            }
            foreach (var line in lines)
            {
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                await Task.Delay(TimeSpan.FromSeconds(1));
                if (token.IsCancellationRequested)
                {
                    return;
                }
                if (parts.Length < 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                {
                    PositionError?.Invoke(this, new PositionErrorEventArgs());
                    continue;
                }
                var position = new Position { Latitude = latitude, Longitude = longitude, Timestamp = DateTimeOffset.Now };
                PositionChanged?.Invoke(this, new PositionEventArgs(position));
            }
        }
    }
}
