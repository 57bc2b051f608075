/*
 * A campaign-related period with an optional start and end, a title and a description; unlike
 * EventModel, it stores no location and computes no time slot.
 */
using System;
using BelriNex.Models.Networking;

namespace BelriNex.Models
{
    public class PeriodModel : ICampaignRelatedModel
    {
        #region Properties

        public string Id { get; set; }

        public string CampaignId { get; set; }
        public DateTimeOffset? Start { get; set; }
        public DateTimeOffset? End { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        
        #endregion Properties
    }
}
