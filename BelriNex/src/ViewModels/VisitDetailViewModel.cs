/*
 * Presents one visit on a detail screen: its title, time slot, note, location, contact number and
 * visit state. Stored properties notify when they change. The display strings and visibility flags
 * are computed on each read and raise no notifications of their own, so bindings on them refresh
 * only when something else signals them. A visit with no time slot, or one with neither start nor
 * end, counts as a blessing wish and shows a localized title instead of a date and times.
 */
using BelriNex.Models;
using BelriNex.Resx;
using Xamarin.Forms.Maps;

namespace BelriNex.ViewModels
{
    public class VisitDetailViewModel : BaseViewModel
    {
        public string Title
        {
            get => _title;
            set
            {
                if (_title == value) return;

                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public TimeSlotViewModel TimeSlot
        {
            get => _timeSlot;
            set
            {
                if (_timeSlot == value) return;

                _timeSlot = value;
                OnPropertyChanged(nameof(TimeSlot));
            }
        }

        /// <summary>
        /// Abbreviated day name in the current culture. It is null for a blessing wish or when
        /// Start is missing.
        /// </summary>
        public string TimeSlotDay => !IsBlessingWish ? TimeSlot?.Start?.ToString("ddd") : null;

        /// <summary>
        /// Day.month.four-digit-year for a real slot, and the localized blessing-wish title
        /// otherwise.
        /// </summary>
        public string TimeSlotDate => !IsBlessingWish
            ? TimeSlot?.Start?.ToString("dd.MM.yyyy")
            : AppResources.ResourceManager.GetString("VisitDetailBlessingWishTitle");

        public string TimeSlotTimes
        {
            get
            {
                // Returns an empty string for a blessing wish. A start of 09:30 alone gives
                // "09:30", and adding an end of 11:00 gives "09:30 - 11:00". With no start but an
                // end of 11:00, the null start concatenates as empty, giving " - 11:00".
                var times = "";
                if (!IsBlessingWish)
                {
                    times = TimeSlot?.Start?.ToString("HH:mm");

                    if (TimeSlot?.End != null)
                    {
                        times += " - " + TimeSlot?.End?.ToString("HH:mm");
                    }
                }

                return times;
            }
        }

        /// <summary>
        /// Only Start and End decide this. A slot that has a title but no times still counts as a
        /// blessing wish.
        /// </summary>
        public bool IsBlessingWish => TimeSlot == null || (!TimeSlot.Start.HasValue && !TimeSlot.End.HasValue);

        public bool MapVisible
        {
            get => _mapVisible;
            set
            {
                if (_mapVisible == value) return;

                _mapVisible = value;
                OnPropertyChanged(nameof(MapVisible));
            }
        }

        public VisitState State
        {
            get => _state;
            set
            {
                if (_state == value) return;

                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        public string Note
        {
            get => _note;
            set
            {
                if (_note == value) return;

                _note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        /// <summary>
        /// A note that is null, empty or whitespace shows the localized placeholder instead.
        /// </summary>
        public string NoteText => !string.IsNullOrWhiteSpace(Note) ? Note : AppResources.NoteCardNoNotePlaceholder;

        public Position Geocoordinate
        {
            get => _geocoordinate;
            set
            {
                // Position compares by latitude and longitude, so an equal coordinate raises no
                // notification.
                if (_geocoordinate == value) return;

                _geocoordinate = value;
                OnPropertyChanged(nameof(Geocoordinate));
            }
        }

        /// <summary>
        /// Looks only at Title and ignores every other field.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Title);
        public string HouseNumber
        {
            get => _houseNumber;
            set
            {
                if (_houseNumber == value) return;

                _houseNumber = value;
                OnPropertyChanged(nameof(HouseNumber));
            }
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (_phoneNumber == value) return;

                _phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        /// <summary>
        /// The coordinate (0, 0), which is also the default Position, is treated as "no location".
        /// With no phone number and that default, the button container is hidden.
        /// </summary>
        public bool IsButtonContainerVisible => !string.IsNullOrEmpty(PhoneNumber) || Geocoordinate != new Position(0, 0);

        public bool VisitMet
        {
            get => _visitMet;
            set
            {
                if (_visitMet == value) return;

                _visitMet = value;
                OnPropertyChanged(nameof(VisitMet));
            }
        }

        /// <summary>
        /// The save button shows only while State is VisitState.None.
        /// </summary>
        public bool SaveButtonIsVisible => State == VisitState.None;
        private string _title;
        private TimeSlotViewModel _timeSlot;
        private bool _mapVisible;
        private VisitState _state;
        private string _note;
        private Position _geocoordinate;
        private string _houseNumber;
        private string _phoneNumber;
        private bool _visitMet;
    }
}
