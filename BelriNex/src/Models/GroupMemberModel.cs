/*
 * A person extended with availabilities, each a plain string, which satisfies IAvailabilityModel.
 */
using System.Collections.Generic;

namespace BelriNex.Models
{
    public class GroupMemberModel : PersonModel, IAvailabilityModel
    {
        #region Properties

        public IEnumerable<string> Availabilities { get; set; }

        #endregion Properties
    }
}
