/*
 * Holds a named list of street period cards and reports whether there is anything to show.
 */
using System.Collections.Generic;

namespace BelriNex.ViewModels
{
    public class StreetsViewModel : BaseViewModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private List<StreetPeriodCardViewModel> _streetPeriods;
        public List<StreetPeriodCardViewModel> StreetPeriods
        {
            get => _streetPeriods;
            set
            {
                if (_streetPeriods == value) { return; }

                _streetPeriods = value;
                OnPropertyChanged("StreetPeriods");
            }
        }

        /// <summary>
        /// Empty when the name is blank or there are no periods; a list of cards that each have no
        /// streets still counts as not empty.
        /// </summary>
        public bool IsEmpty { get => string.IsNullOrWhiteSpace(Name) || StreetPeriods == null || StreetPeriods.Count == 0; }
    }
}
