/*
 * Models that carry a settable sequence of availability strings.
 */
using System.Collections.Generic;

namespace BelriNex.Models
{
    public interface IAvailabilityModel
    {
        IEnumerable<string> Availabilities { get; set; }
    }
}
