/*
 * Detail model for one street assignment. It stores the street, its time slot, visit cells,
 * assignment type, state, title, note and map geometry, and each setter raises its own
 * notification. Display strings and button flags are derived on each read from those stored
 * values. A street counts as scheduled when a TimeSlot is present, and the map button depends on
 * either a single point or the first point of a line.
 */
using System.Collections.Generic;
using Xamarin.Forms.Maps;
using BelriNex.ViewModels.Elements;
using BelriNex.Models;
using BelriNex.Attributes;
using BelriNex.Resx;
using System.Resources;

namespace BelriNex.ViewModels
{
    public class StreetDetailViewModel : BaseViewModel
    {
        private string _street;
        private TimeSlotViewModel _timeSlot;
        private List<IconCellViewModel> _visits;
        private AssignmentType _assignmentType;
        private bool _mapVisible;
        private StreetState _state;
        private bool _hasVisits;
        private string _title;
        private string _note;
        private Position _geocoordinate;
        private List<Position> _line;

        public string Street
        {
            get => _street;
            set
            {
                if (_street == value) return;
                _street = value;
                OnPropertyChanged("Street");
            }
        }

        public TimeSlotViewModel TimeSlot
        {
            get => _timeSlot;
            set
            {
                if (_timeSlot == value) return;
                _timeSlot = value;
                OnPropertyChanged("TimeSlot");
            }
        }
        /// <summary>
        /// NotScheduled here is just TimeSlot == null, so clearing TimeSlot switches all three time
        /// strings to their unscheduled form.
        /// </summary>
        public string TimeSlotDay => !NotScheduled ? TimeSlot?.Start?.ToString("ddd") : null;
        /// <summary>
        /// Unscheduled streets show the localized "StreetNotScheduledTitle" text, read through a
        /// new ResourceManager on each read.
        /// </summary>
        public string TimeSlotDate =>
            !NotScheduled
                ? TimeSlot?.Start?.ToString("dd.MM.yyyy")
                : new ResourceManager(typeof(AppResources))
                    .GetString("StreetNotScheduledTitle")
            ;
        /// <summary>
        /// Null when unscheduled; when scheduled but End is missing, it reads like "09:00 - ".
        /// </summary>
        public string TimeSlotTimes => !NotScheduled ? $"{TimeSlot?.Start?.ToString("HH:mm")} - {TimeSlot?.End?.ToString("HH:mm")}" : null;

        public List<IconCellViewModel> Visits
        {
            get => _visits;
            set
            {
                if (_visits == value) { return; }

                _visits = value;
                OnPropertyChanged("Visits");
            }
        }

        public bool NotScheduled { get => TimeSlot == null; }

        private string _visitsHeader;
        public string VisitsHeader
        {
            get => _visitsHeader;
            set
            {
                if (_visitsHeader == value) return;
                _visitsHeader = value;
                OnPropertyChanged("VisitsHeader");
            }
        }

        public AssignmentType AssignmentType
        {
            get => _assignmentType;
            set
            {
                if (_assignmentType == value) return;
                _assignmentType = value;
                OnPropertyChanged("AssignmentType");
            }
        }

        public bool MapVisible
        {
            get => _mapVisible;
            set
            {
                if (_mapVisible == value) return;
                _mapVisible = value;
                OnPropertyChanged("MapVisible");
            }
        }

        public StreetState State
        {
            get => _state;
            set
            {
                if (_state == value) return;
                _state = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// Reads the backing field and returns the text that GetDescription gives for the current
        /// enum value.
        /// </summary>
        public string StateString { get => _state.GetDescription(); }

        /// <summary>
        /// Stored separately from Visits, so assigning Visits does not update this flag.
        /// </summary>
        public bool HasVisits
        {
            get => _hasVisits;
            set
            {
                if (_hasVisits == value) return;
                _hasVisits = value;
                OnPropertyChanged("HasVisits");
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (_title == value) return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string AssignmentTitleString
        {
            // An empty title falls back to the assignment type's description; a whitespace-only
            // title is not treated as empty here.
            get => !string.IsNullOrEmpty(Title) ? Title : _assignmentType.GetDescription();
        }

        public string Note
        {
            get => _note;
            set
            {
                if (_note == value) return;
                _note = value;
                OnPropertyChanged("Note");
            }
        }

        public string NoteText => !string.IsNullOrWhiteSpace(Note) ? Note : AppResources.NoteCardNoNotePlaceholder;

        /// <summary>
        /// Yields the glyph only in the InProgress state and an empty string otherwise.
        /// </summary>
        public string ButtonIcon => State == StreetState.InProgress ? "\uE908" : "";

        public Position Geocoordinate
        {
            get => _geocoordinate;
            set
            {
                if (_geocoordinate == value) return;
                _geocoordinate = value;
                OnPropertyChanged("Geocoordinate");
            }
        }

        public List<Position> Line
        {
            get => _line;
            set
            {
                if (_line == value) return;
                _line = value;
                OnPropertyChanged("Line");
            }
        }

        /// <summary>
        /// A null or empty Street means empty; a whitespace-only street does not.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Street);

        /// <summary>
        /// True if Geocoordinate is not (0, 0), or if Line has a first point that is not (0, 0).
        /// Only that first point is checked, so a line starting at (0, 0) with later real points
        /// gives false.
        /// </summary>
        public bool DisplayShowMapButton => Geocoordinate != new Position(0d, 0d) || (Line != null && Line.Count != 0 && Line[0] != new Position(0d, 0d));

        /// <summary>
        /// Hidden once the street is completed, and hidden in every state for assignments of type
        /// OnlyVisits.
        /// </summary>
        public bool DisplayChangeStateButton => State != StreetState.Completed && AssignmentType != AssignmentType.OnlyVisits;
    }
}
