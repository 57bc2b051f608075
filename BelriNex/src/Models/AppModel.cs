/*
 * Gathers the app's top-level state: institution and attendant names, campaign information, a list
 * of groups, a separate single group, and a flag for multiple group assignments.
 */
using System.Collections.Generic;

namespace BelriNex.Models
{
    public class AppModel
    {
        #region Properties

        public bool HasMultipleGroupAssignments { get; set; }
        public string CurrentAttendantForename { get; set; }
        public string InstitutionName{ get; set; }
        public CampaignInformationModel CampaignInformation { get; set; }
        public IList<GroupModel> Groups { get; set; }
        public GroupModel Group { get; set; }

        #endregion Properties
    }
}
