/*
 * Cell model for one event in a list: it holds start, end, location and background colour as
 * bindable values, and derives the day, date and time-range strings from start and end on each
 * read.
 */
using BelriNex.ViewModels.Elements;
using System;

namespace BelriNex.ViewModels
{
    public class EventCellViewModel : BaseCellViewModel
    {
        private DateTimeOffset? _start;
        public DateTimeOffset? Start
        {
            get => _start;
            set
            {
                if (_start == value) return;
                _start = value;
                OnPropertyChanged("Start");
            }
        }

        private DateTimeOffset? _end;
        public DateTimeOffset? End
        {
            get => _end;
            set
            {
                if (_end == value) return;
                _end = value;
                OnPropertyChanged("End");
            }
        }

        public string TimeSlotDay => Start?.ToString("ddd");
        public string TimeSlotDate => Start?.ToString("dd.MM.yyyy");
        /// <summary>
        /// The dash appears only when Start is set: 18:00 to 20:30 gives "18:00 - 20:30", a missing
        /// End gives "18:00 - ", and a missing Start gives just "20:30".
        /// </summary>
        public string TimeSlotTimes => $"{Start?.ToString("HH:mm")}{(Start != null ? " - " : "")}{End?.ToString("HH:mm")}";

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

        /// <summary>
        /// Uses System.Drawing.Color rather than the Xamarin.Forms Color used elsewhere in these
        /// view models.
        /// </summary>
        private System.Drawing.Color _backgroundColor;
        public System.Drawing.Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                if (_backgroundColor == value) return;
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }
    }
}
