/*
 * Group information model holding attendant and caroler lists plus a time slot. Each setter raises
 * its own notification, and IsEmpty combines all three parts.
 */
using BelriNex.ViewModels.Elements;
using System.Collections.Generic;

namespace BelriNex.ViewModels
{
    public class GroupInfoViewModel : BaseViewModel
    {
        private List<PersonCellViewModel> _attendants;
        public List<PersonCellViewModel> Attendants
        {
            get => _attendants;
            set
            {
                if (_attendants == value) return;
                _attendants = value;
                OnPropertyChanged("Attendants");
            }
        }

        private List<PersonCellViewModel> _carolers;
        public List<PersonCellViewModel> Carolers
        {
            get => _carolers;
            set
            {
                if (_carolers == value) return;
                _carolers = value;
                OnPropertyChanged("Carolers");
            }
        }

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

        /// <summary>
        /// Empty only when all three parts are empty. Each list follows the event overview's rule:
        /// null, no items, or a single item with Id "-1". The time slot is empty when it is unset
        /// or when its IsEmpty() returns true.
        /// </summary>
        public bool IsEmpty => 
            (_attendants == null || _attendants.Count == 0 || _attendants[0].Id == "-1" && _attendants.Count == 1) &&
            (_carolers == null || _carolers.Count == 0 || _carolers[0].Id == "-1" && _carolers.Count == 1) && 
            (_timeSlot == null || _timeSlot.IsEmpty());
    }
}
