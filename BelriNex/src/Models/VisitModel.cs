using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using BelriNex.Resx;

namespace BelriNex.Models
{
    /// <summary>
    /// One household to visit; a visit without period is a blessing wish.
    /// </summary>
    public class VisitModel : IModel
    {
        #region Properties

        public string Id { get; set; }
        public Salutation Salutation { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public string HouseNumber { get; set; }
        public VisitState State { get; set; }
        public DateTimeOffset? VisitPeriodStart { get; set; }
        public DateTimeOffset? VisitPeriodEnd { get; set; }
        public string PhoneNumber { get; set; }
        public GeocoordinateModel Geocoordinate { get; set; }
        public string Note { get; set; }
        public bool IsBlessingWish => VisitPeriodStart == null && VisitPeriodEnd == null;

        /// <summary>
        /// Example: "Frau Susanne Künne"; built on each read from AppResources.
        /// </summary>
        public string Title => string.Join(" ", new[] { new ResourceManager(typeof(AppResources)).GetString("Salutation" + Salutation), Forename, Surname }
            .Where(x => !string.IsNullOrEmpty(x)));

        public TimeSlotModel TimeSlot => new TimeSlotModel { Start = VisitPeriodStart, End = VisitPeriodEnd };

        /// <summary>
        /// House number, then the local visit times ("09:00 - 10:00") or the blessing wish title.
        /// </summary>
        public List<string> Chips => new[]
            {
                HouseNumber,
                IsBlessingWish
                    ? new ResourceManager(typeof(AppResources)).GetString("VisitDetailBlessingWishTitle")
                    : string.Join(" - ", new[] { TimeSlot.StartLocal, TimeSlot.EndLocal }.Where(x => x != null).Select(x => x.Value.ToString("HH:mm")))
            }.Where(x => !string.IsNullOrEmpty(x)).ToList();

        #endregion Properties
    }
}
