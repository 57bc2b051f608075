/*
 * A point given by latitude, longitude and altitude as doubles, with an optional timestamp and no
 * range checks.
 */
using System;

namespace BelriNex.Models
{
    public class GeocoordinateModel
    {
        #region Properties

        public double Latitude { get; set; }
        public double Altitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset? Timestamp { get; set; }

        #endregion Properties
    }
}
