using System.Collections.Generic;
using System.Linq;
using System.Resources;
using BelriNex.Attributes;
using BelriNex.Resx;

namespace BelriNex.Models
{
    /// <summary>
    /// One assigned street with its visits and display chips.
    /// </summary>
    public class StreetModel : IModel
    {
        #region Fields

        private StreetState _state;

        #endregion Fields

        #region Properties

        public string Id { get; set; }
        public string Street { get; set; }
        public AssignmentType AssignmentType { get; set; }

        /// <summary>
        /// For OnlyVisits the state comes from the visits and the setter value is ignored; other
        /// types return the stored value.
        /// </summary>
        public StreetState State
        {
            get
            {
                // When there are only visits, the state should be calculated from visits
                if (AssignmentType == AssignmentType.OnlyVisits)
                {
                    // No visits, night be considered as completed too
                    if (!HasVisits)
                    {
                        // A street without visits has nothing left to do.
                        return StreetState.Completed;
                    }

                    // There are no Visit assigned that are not met
                    if (Visits.Count(x => x.State == VisitState.None) == Visits.Count)
                    {
                        // Example: 3 visits all None gives None.
                        return StreetState.None;
                    }

                    // There are no Visit assigned that are not met or done
                    if (Visits.Count(x => x.State != VisitState.None) == Visits.Count)
                    {
                        // Example: 3 visits, none in None, gives Completed; a mix such as 1 None
                        // and 2 others falls through to InProgress.
                        return StreetState.Completed;
                    }

                    return StreetState.InProgress;
                }

                return _state;
            }
            set
            {
                _state = value;
            }
        }
        public bool HasVisits => Visits != null && Visits.Count > 0;
        /// <summary>
        /// False when Visits is null or empty.
        /// </summary>
        public bool HasBlessingWishes => (Visits != null && Visits.Count > 0) ? Visits.Any(x => x.IsBlessingWish) : false;
        public TimeSlotModel TimeSlot { get; set; }
        public string Title { get; set; }
        public GeocoordinateModel Geocoordinate { get; set; }
        public ICollection<VisitModel> Visits { get; set; }
        public string Note { get; set; }
        public LineModel Line { get; set; }

        // Hold translations for name in ICollection<Chips>
        public List<string> Chips
        {
            get
            {
                var chips = new List<string>();
                // Built on each read, so translations follow the current UI culture.
                var rm = new ResourceManager(typeof(AppResources));

                // Prohibit adding types, when AssignmentType is OnlyVisits => it will show Title property => that's not a type
                if (AssignmentType != AssignmentType.Partial && AssignmentType != AssignmentType.OnlyVisits)
                {
                    // Other types show their description; Partial and OnlyVisits use their own
                    // chips below.
                    chips.Add(AssignmentType.GetDescription());
                }
                else if (AssignmentType == AssignmentType.OnlyVisits)
                {
                    // Add translation depending wherther or not there are blessing wishes
                    chips.Add(HasBlessingWishes ? rm.GetString("AssignmentTypeOnlyVisitsBlessingWishes") : rm.GetString("AssignmentTypeOnlyVisits"));
                }
                else if (AssignmentType == AssignmentType.Partial)
                {
                    // Partial shows the title as its chip.
                    chips.Add(Title);
                }

                // Internally, there is a difference between handling OnlyVisits and HasVisits
                if (AssignmentType != AssignmentType.OnlyVisits)
                {
                    // Prio is to show BlessingWishes
                    if (HasBlessingWishes)
                    {
                        // Blessing wishes take precedence over the plain has-visits chip; at most
                        // one is added.
                        chips.Add(rm.GetString("StreetChipsHasBlessingWishes"));
                    }
                    else if (HasVisits)
                    {
                        chips.Add(rm.GetString("StreetChipsHasVisits"));
                    }
                }

                return chips;
            }
        }

        #endregion Properties
    }
}
