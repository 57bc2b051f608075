/*
 * Detail model for one event. Title, location and description are stored and change-notified,
 * while the day, date and time strings are read through the assigned TimeSlot's Start and End.
 * DescriptionText puts a localized placeholder in place of a blank description.
 */
using BelriNex.Resx;

namespace BelriNex.ViewModels
{
    public class EventDetailViewModel : BaseViewModel
    {
        private TimeSlotViewModel _timeSlot;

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

        public string TimeSlotDay => TimeSlot?.Start?.ToString("ddd");
        public string TimeSlotDate => TimeSlot?.Start?.ToString("dd.MM.yyyy");
        /// <summary>
        /// Unlike the cell model, the dash is always present, so a missing time slot yields " - ".
        /// </summary>
        public string TimeSlotTimes => $"{TimeSlot?.Start?.ToString("HH:mm")} - {TimeSlot?.End?.ToString("HH:mm")}";

        private string _title;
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

        private string _location;
        public string Location
        {
            get => _location;
            set
            {
                if (_location == value) return;
                _location = value;
                OnPropertyChanged("Location");
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (_description == value) return;
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Whitespace-only descriptions count as missing and also show the placeholder.
        /// </summary>
        public string DescriptionText => !string.IsNullOrWhiteSpace(Description) ? Description : AppResources.EventDetailDescriptionNoDescriptionPlaceholder;
        /// <summary>
        /// Only the title decides emptiness, so an event with a time slot but no title is empty.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(Title);
    }
}
