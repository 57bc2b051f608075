/*
 * Describes a campaign-related event with optional start and end times. Its time slot and
 * formatted start time are not stored; they are computed afresh on each read from Start and End.
 */
using System;
using BelriNex.Models.Networking;

namespace BelriNex.Models
{
    public class EventModel : ICampaignRelatedModel
    {
        #region Properties

        public string Id { get; set; }
        public string CampaignId { get; set; }
        public DateTimeOffset? Start { get; set; }
        public DateTimeOffset? End { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Yields null whenever the slot's StartLocal is null; otherwise gives 24-hour hours and
        /// minutes, e.g. 09:05.
        /// </summary>
        public string StartTime { get { return TimeSlot?.StartLocal?.ToString("HH:mm"); } }
        
        /// <summary>
        /// Each read builds a new TimeSlotModel, so changes made to the returned object are not
        /// kept.
        /// </summary>
        public TimeSlotModel TimeSlot { get { return new TimeSlotModel { Start = Start, End = End }; } }

        #endregion Properties
    }
}
