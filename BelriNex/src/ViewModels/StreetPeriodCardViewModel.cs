/*
 * Card model for a street period: a time slot, the street cells in it, card colours and separator
 * settings. Unlike the street detail, NotScheduled is a stored flag set by the caller and
 * independent of TimeSlot. When set, it switches the derived day, date and time strings to their
 * unscheduled form.
 */
using BelriNex.Resx;
using BelriNex.ViewModels.Elements;
using System.Collections.Generic;
using System.Resources;
using System.Text;

namespace BelriNex.ViewModels
{
    public class StreetPeriodCardViewModel : BaseViewModel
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
        public string TimeSlotDay => !NotScheduled ? TimeSlot?.Start?.ToString("ddd") : null;
        /// <summary>
        /// When flagged unscheduled, shows the "StreetPeriodNotScheduledTitle" resource, a
        /// different key from the one the street detail uses.
        /// </summary>
        public string TimeSlotDate =>
            !NotScheduled
                ? TimeSlot?.Start?.ToString("dd.MM.yyyy")
                : new ResourceManager(typeof(AppResources))
                    .GetString("StreetPeriodNotScheduledTitle")
            ;
        /// <summary>
        /// If NotScheduled is false but TimeSlot is null, Day and Date give null while this gives "
        /// - ".
        /// </summary>
        public string TimeSlotTimes => !NotScheduled ? $"{TimeSlot?.Start?.ToString("HH:mm")} - {TimeSlot?.End?.ToString("HH:mm")}" : null;

        private List<IconCellViewModel> _streets;
        public List<IconCellViewModel> Streets
        {
            get => _streets;
            set
            {
                if (_streets == value) { return; }

                _streets = value;
                OnPropertyChanged("Streets");
            }
        }

        private bool _notScheduled;

        public bool NotScheduled
        {
            get => _notScheduled;
            set
            {
                if (_notScheduled == value) return;
                _notScheduled = value;
                OnPropertyChanged("NotScheduled");
            }
        }

        /// <summary>
        /// Colours are System.Drawing.Color values, not Xamarin.Forms colours.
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

        private System.Drawing.Color _separatorColor;
        public System.Drawing.Color SeparatorColor
        {
            get => _separatorColor;
            set
            {
                if (_separatorColor == value) return;
                _separatorColor = value;
                OnPropertyChanged("SeparatorColor");
            }
        }

        /// <summary>
        /// Set by the caller for each card; nothing in this class derives it from the card's
        /// position.
        /// </summary>
        private bool _isSeparatorVisible;

        public bool IsSeparatorVisible
        {
            get => _isSeparatorVisible;
            set
            {
                if (_isSeparatorVisible == value) return;
                _isSeparatorVisible = value;
                OnPropertyChanged("IsSeparatorVisible");
            }
        }
    }
}
