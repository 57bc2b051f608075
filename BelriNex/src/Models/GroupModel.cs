/*
 * Represents a group with its events, member assignments and street periods, and derives a short
 * preview of the first street period on demand.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelriNex.Models
{
    public class GroupModel : IModel
    {
        #region Properties

        public string Id { get; set; }

        public int? Tag { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public EventModel RecentEvent { get; set; }

        /// <summary>
        /// Returns a new period that copies Id, TimeSlot and NotScheduled from the first street
        /// period but keeps at most its first three streets; for example, five streets yield the
        /// first three in the collection's enumeration order.
        /// </summary>
        public StreetPeriodModel RecentThreeStreets
        {
            get
            {
                if (StreetPeriods == null || !StreetPeriods.Any()) return null;

                var recentPeriod = StreetPeriods.First();

                // A first period that is null or has no streets yields null rather than an empty
                // preview.
                if (recentPeriod == null || recentPeriod.Streets == null || !recentPeriod.Streets.Any()) return null;

                // The object initializer runs after the constructor, so the copied Id replaces the
                // fresh GUID that the constructor generates.
                return new StreetPeriodModel
                {
                    Id = recentPeriod.Id,
                    TimeSlot = recentPeriod.TimeSlot,
                    NotScheduled = recentPeriod.NotScheduled,
                    Streets = recentPeriod.Streets.Take(3).ToList()
                };
            }
        }
        public ICollection<MemberPeriodModel> MemberAssignments { get; set; }

        public ICollection<EventModel> Events { get; set; }

        public ICollection<StreetPeriodModel> StreetPeriods { get; set; }

        #endregion Properties
    }
}
