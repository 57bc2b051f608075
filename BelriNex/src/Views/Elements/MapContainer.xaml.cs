/*
 * Shows a map with either a route or a single destination pin, and opens the platform map app when
 * the pin's info window is tapped. Setting Line replaces the map elements and frames the route
 * with padding. Setting Geocoordinate replaces the pins and zooms onto the point. A pin appears
 * only while Line is null or empty, and (0, 0) counts as no position. Failures to open the map go
 * to the error handler with a localized message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Autofac;
using BelriNex.Resx;
using BelriNex.Services.Networking;
using BelriNex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Position = Xamarin.Forms.Maps.Position;

namespace BelriNex.Views.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapContainer : Frame
	{
		private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));
		/// <summary>
		/// Static, so each new instance resolves it again and all instances share the last one
		/// resolved.
		/// </summary>
		private static IErrorHandler _errorHandler;
		
		private List<Position> _line;
		public List<Position> Line
		{
			get
			{
				return _line;
			}
			set
			{
				// Compared by reference, so changing the same list in place does not redraw the
				// route.
				if (_line == value)
				{
					return;
				}
				_line = value;
				SetLine(_line);
			}
		}
		
		private Position _geocoordinate;
		public Position Geocoordinate
		{
			get
			{
				return _geocoordinate;
			}
			set
			{
				if (_geocoordinate.Equals(value))
				{
					return;
				}
				_geocoordinate = value;
				SetPosition(_geocoordinate);
			}
		}

		public MapContainer ()
		{
			_errorHandler =
					DependencyInjection.Container.Resolve<IErrorHandler>();

			InitializeComponent ();
		}
		
		private void SetLine(List<Position> line)
        {
            Map.MapElements.Clear();

            if (line != null && line.Count > 0)
            {
                var polyline = new Polyline {StrokeColor = (Color) Application.Current.Resources["ColorOrange"] };

                foreach (var location in line)
                {
                    polyline.Geopath.Add(location);
                }

                // Removes any existing pin; the default position is (0, 0), which SetPosition
                // treats as empty, so no new pin is added.
                SetPosition(new Position());

                Map.MapElements.Add(polyline);

                var maxLatitude = line.Select(x => x.Latitude).ToList().Max();
                var maxLongitude = line.Select(x => x.Longitude).ToList().Max();
                var minLatitude = line.Select(x => x.Latitude).ToList().Min();
                var minLongitude = line.Select(x => x.Longitude).ToList().Min();


                var centerLatitude = (maxLatitude + minLatitude) / 2;
                var centerLongitude = (maxLongitude + minLongitude) / 2;

                // Each span is the bounding box plus 30% padding: latitudes 47.0 to 47.2 give
                // centre 47.1 and span 0.2 + 0.06 = 0.26 degrees. A one-point line gives a zero
                // span.
                var span = new MapSpan(new Position(centerLatitude, centerLongitude), maxLatitude - minLatitude + (maxLatitude-minLatitude)*0.3,
                    maxLongitude - minLongitude + (maxLongitude-minLongitude)*0.3);

                Map.MoveToRegion(span);
            }
        }
		
		private void SetPosition(Position geocoordinate)
        {
            Map.Pins.Clear();

            // A value of (0, 0) only clears the pins.
            if (!geocoordinate.Equals(new Position(0, 0)))
            {
                // While a route is shown, no pin is added; setting Line later also removes the pin
                // through SetLine.
                if (Line == null || Line.Count == 0)
                {
                    var pin = new Pin()
                    {
                        Position = geocoordinate,
                        Type = PinType.Place,
                        Label = "Navigation starten",
                    };

                    pin.InfoWindowClicked += PinOnInfoWindowClicked;

                    Map.Pins.Add(pin);
                    
                    AdjustRegion(geocoordinate);
                }
            }
        }

        private void AdjustRegion(Position center)
        {
            // WithZoom divides the 1-degree span by 500, leaving about 0.002 degrees around the
            // centre.
            var span = new MapSpan(center, 1, 1).WithZoom(500);
            Map.MoveToRegion(span);
        }
        
        private async void PinOnInfoWindowClicked(object sender, PinClickedEventArgs e)
        {
            // The cast holds because this handler is attached only to pins created in SetPosition.
            var pin = (Pin) sender;
            var position = pin.Position;
            
            try
            {
                // The info window is hidden before the map task is awaited, while the platform
                // still reads the event arguments; a later failure still reaches the catch.
                var openMap = Xamarin.Essentials.Map.OpenAsync(new Xamarin.Essentials.Location(position.Latitude, position.Longitude), new Xamarin.Essentials.MapLaunchOptions());

                e.HideInfoWindow = true;

                AdjustRegion(position);

                await openMap;
            }
            catch (Exception ex)
            {
                // The handler is async void, so this catch is the only place where failures to
                // open the map are reported.
                await _errorHandler.HandleException(ex, _rm.GetString("ErrorStartNavigationUnspecific"));
            }
        }
    }
}
