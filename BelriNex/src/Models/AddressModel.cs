/*
 * Holds a postal address as four independent strings, with no validation or formatting applied.
 */
namespace BelriNex.Models
{
    public class AddressModel
    {
        #region Properties

        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string PostalCode { get; set; }
        public string Town { get; set; }

        #endregion Properties
    }
}
