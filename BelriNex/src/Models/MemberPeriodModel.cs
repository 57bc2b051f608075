/*
 * Groups the attendants and carolers assigned within one time slot, as two separate collections of
 * group members.
 */
using System.Collections.Generic;

namespace BelriNex.Models
{
    public class MemberPeriodModel
    {
        #region Properties

        public TimeSlotModel TimeSlot { get; set; }
        public ICollection<AttendantModel> Attendants { get; set; }
        public ICollection<CarolerModel> Carolers { get; set; }

        #endregion Properties
    }
}
