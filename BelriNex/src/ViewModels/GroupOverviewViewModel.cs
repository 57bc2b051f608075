/*
 * Summary model for a group. Name, description and note are stored, along with a street period
 * card, the most recent event and that event's start time. Day and date strings are derived on
 * each read from the card or from RecentEventStart, with localized text when nothing is scheduled.
 * Setting RecentEvent also rebuilds RecentEventList, so list-based views can show that single
 * event.
 */
using BelriNex.Resx;
using BelriNex.ViewModels.Elements;
using System;
using System.Collections.Generic;
using System.Text;

namespace BelriNex.ViewModels
{
    public class GroupOverviewViewModel : BaseViewModel
    {
        private string _name;
        private string _description;

        private StreetPeriodCardViewModel _recentThreeStreets;

        private IconCellViewModel _recentEvent;

        private List<IconCellViewModel> _recentEventList;

        private DateTimeOffset? _recentEventStart;

        private string _note;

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
        public StreetPeriodCardViewModel RecentThreeStreets
        {
            get => _recentThreeStreets;
            set
            {
                if (_recentThreeStreets == value) return;
                _recentThreeStreets = value;
                OnPropertyChanged("RecentThreeStreets");
            }
        }
        public IconCellViewModel RecentEvent
        {
            get => _recentEvent;
            set
            {
                if (_recentEvent == value) return;

                _recentEvent = value;
                // Replaces the list with a fresh one-item list around the new value, and a null
                // value still produces a list holding null. Setting RecentEventList directly
                // leaves RecentEvent untouched.
                RecentEventList = new List<IconCellViewModel> { _recentEvent };
                OnPropertyChanged("RecentEvent");
            }
        }

        public List<IconCellViewModel> RecentEventList
        {
            get => _recentEventList;
            set
            {
                if (_recentEventList == value) { return; }

                _recentEventList = value;
                OnPropertyChanged("RecentEventList");
            }
        }
        /// <summary>
        /// Null when no card is set or the card is flagged NotScheduled; the null-conditional chain
        /// also yields null when the card's TimeSlot or Start is missing.
        /// </summary>
        public string RecentThreeStreetsDay => RecentThreeStreets != null && !RecentThreeStreets.NotScheduled ? RecentThreeStreets?.TimeSlot?.Start?.ToString("ddd") : null;
        /// <summary>
        /// When the card is absent or not scheduled, falls back to the "StreetNotScheduledTitle"
        /// resource, looked up for the current UI culture through a new ResourceManager on each
        /// read.
        /// </summary>
        public string RecentThreeStreetsDate =>
            RecentThreeStreets != null && !RecentThreeStreets.NotScheduled
            ? RecentThreeStreets?.TimeSlot?.Start?.ToString("dd.MM.yyyy")
            : new System.Resources.ResourceManager(typeof(AppResources))
                .GetString("StreetNotScheduledTitle")
            ;

        public DateTimeOffset? RecentEventStart
        {
            get => _recentEventStart;
            set
            {
                if (_recentEventStart == value) return;
                _recentEventStart = value;
                OnPropertyChanged("RecentEventStart");
            }
        }
        /// <summary>
        /// Both RecentEvent and RecentEventStart must be set, so a start time without an event
        /// shows no day.
        /// </summary>
        public string RecentEventDay => RecentEvent != null && RecentEventStart != null ? RecentEventStart?.ToString("ddd") : null;
        public string RecentEventDate => RecentEvent != null && RecentEventStart != null ? RecentEventStart?.ToString("dd.MM.yyyy") : null;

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
        /// <summary>
        /// Whitespace-only notes fall back to the shared note placeholder.
        /// </summary>
        public string NoteText => !string.IsNullOrWhiteSpace(Note) ? Note : AppResources.NoteCardNoNotePlaceholder;
        public bool IsEmpty => string.IsNullOrWhiteSpace(Name);
    }
}
