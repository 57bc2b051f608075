/*
 * Holds the list of event cells for the overview and decides when that list counts as empty.
 */
using System.Collections.Generic;

namespace BelriNex.ViewModels
{
    public class EventOverviewViewModel: BaseViewModel
    {
        private List<EventCellViewModel> _events;
        public List<EventCellViewModel> Events
        {
            get => _events;
            set
            {
                if (_events == value) { return; }

                _events = value;
                OnPropertyChanged("Events");
            }
        }

        /// <summary>
        /// &amp;&amp; binds before ||, so a lone cell whose Id is "-1" counts as empty, but two
        /// cells with the first at "-1" do not.
        /// </summary>
        public bool IsEmpty => _events == null || _events.Count == 0 || _events[0].Id == "-1" && _events.Count == 1;
    }
}
