/*
 * A line identified by Id and described as a collection of geocoordinates, in the collection's
 * order.
 */
using System.Collections.Generic;

namespace BelriNex.Models
{
    public class LineModel : IModel
    {
        #region Properties

        public string Id { get; set; }
        public ICollection<GeocoordinateModel> Geocoordinates { get; set; }

        #endregion Properties
    }
}
