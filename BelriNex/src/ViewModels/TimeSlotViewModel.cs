/*
 * Describes a titled time slot with optional start and end offsets, each raising a change
 * notification when set to a different value.
 */
using System;

namespace BelriNex.ViewModels
{
    public class TimeSlotViewModel : BaseViewModel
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

        public DateTimeOffset? Start
        {
            get => _start;
            set
            {
                // DateTimeOffset equality compares UTC instants, so the same moment given with
                // another offset counts as equal and is ignored.
                if (_start == value) return;

                _start = value;
                OnPropertyChanged(nameof(Start));
            }
        }

        public DateTimeOffset? End
        {
            get => _end;
            set
            {
                if (_end == value) return;

                _end = value;
                OnPropertyChanged(nameof(End));
            }
        }

        /// <summary>
        /// True only when all three are unset. An empty title counts as unset, but a whitespace
        /// title does not.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Title) && !Start.HasValue && !End.HasValue;
        }

        private string _title;
        private DateTimeOffset? _start;
        private DateTimeOffset? _end;
    }
}
