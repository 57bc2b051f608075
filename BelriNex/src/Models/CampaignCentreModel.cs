/*
 * An address extended with one geocoordinate, held in Marker.
 */
namespace BelriNex.Models
{
    public class CampaignCentreModel : AddressModel
    {
        #region Properties

        public GeocoordinateModel Marker { get; set; }

        #endregion Properties
    }
}
