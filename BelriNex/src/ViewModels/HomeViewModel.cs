/*
 * Holds a single greeting string for the current attendant and raises a change notification only
 * when the text actually changes.
 */
namespace BelriNex.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        private string _currentAttendantGreeting;

        public string CurrentAttendantGreeting
        {
            get => _currentAttendantGreeting;
            set
            {
                if (_currentAttendantGreeting == value) return;
                _currentAttendantGreeting = value;
                OnPropertyChanged("CurrentAttendantGreeting");
            }
        }
    }
}
