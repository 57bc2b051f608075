/*
 * A time slot holding a collection of streets, with a flag for periods that are not scheduled.
 */
using System;
using System.Collections.Generic;

namespace BelriNex.Models
{
    public class StreetPeriodModel : IModel
    {
        #region Properties

        public string Id { get; set; }
        public TimeSlotModel TimeSlot { get; set; }
        public ICollection<StreetModel> Streets { get; set; }
        public bool NotScheduled { get; set; }

        #endregion Properties

        /// <summary>
        /// Every new instance gets a random GUID as its Id, which an object initializer can then
        /// replace.
        /// </summary>
        public StreetPeriodModel() => Id = Guid.NewGuid().ToString();
    }
}
