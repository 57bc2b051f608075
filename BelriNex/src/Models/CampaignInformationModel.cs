using System.Collections.Generic;

namespace BelriNex.Models
{
    /// <summary>
    /// Campaign details for one year.
    /// </summary>
    public class CampaignInformationModel
    {
        #region Properties

        public CampaignCentreModel CampaignCentre { get; set; }
        public PersonModel ContactPerson { get; set; }
        public string InfoUrl { get; set; }
        public int Year { get; set; }
        /// <summary>
        /// Periods map each assignment type name to its period.
        /// </summary>
        // Key = AssignmentType of period, e.g. Main, Partial, OnlyVisits
        public IDictionary<string, PeriodModel> Periods { get; set; }

        #endregion Properties
    }
}
