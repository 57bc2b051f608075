namespace BelriNex.ViewModels
{
    /// <summary>
    /// A caroler of the group with the person to contact for them.
    /// </summary>
    public class CarolerViewModel : PersonViewModel
    {
        private PersonViewModel _contactPerson;

        public PersonViewModel ContactPerson
        {
            get => _contactPerson;
            set
            {
                if (_contactPerson == value) return;
                _contactPerson = value;
                OnPropertyChanged("ContactPerson");
            }
        }
    }
}
