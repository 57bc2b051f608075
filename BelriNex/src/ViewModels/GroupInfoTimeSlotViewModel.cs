/*
 * Pairs a group name with its member assignments for one time slot.
 */
using BelriNex.Models;
using System.Collections.Generic;

namespace BelriNex.ViewModels
{
    public class GroupInfoTimeSlotViewModel : BaseViewModel
    {
        /// <summary>
        /// Plain auto-property, so replacing it raises no change notification.
        /// </summary>
        public ICollection<MemberPeriodModel> MemberAssignments { get; set; }

        private string _groupName;
        public string GroupName
        {
            get => _groupName;
            set
            {
                if (_groupName == value) return;
                _groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a whitespace-only name is not empty here.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(GroupName);
    }
}
