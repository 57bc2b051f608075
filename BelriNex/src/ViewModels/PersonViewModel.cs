/*
 * Person card model: name, address, phone number, note and icon are stored with change
 * notification, and address visibility, note text and emptiness are derived from them.
 */
using BelriNex.Resx;

namespace BelriNex.ViewModels
{
    public class PersonViewModel: BaseViewModel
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

        private AddressViewModel _address;
        public AddressViewModel Address
        {
            get => _address;
            set
            {
                if (_address == value) return;
                _address = value;
                OnPropertyChanged("Address");
                // AddressIsVisible depends on Address, so it is announced here as well, which
                // makes bindings read it again.
                OnPropertyChanged("AddressIsVisible");
            }
        }

        /// <summary>
        /// Hidden when there is no address or the address has neither a street nor a house number.
        /// </summary>
        public bool AddressIsVisible => Address != null && !Address.IsEmpty;

        private string _phoneNumber;

        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (_phoneNumber == value) return;
                _phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }

        private string _note;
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
        /// Blank or whitespace-only notes show the shared placeholder instead.
        /// </summary>
        public string NoteText => !string.IsNullOrWhiteSpace(Note) ? Note : AppResources.NoteCardNoNotePlaceholder;

        private string _icon;
        public string Icon
        {
            get => _icon;
            set
            {
                if (_icon == value) return;
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Only the name decides emptiness, so a person with just a phone number counts as empty.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(Name);
    }
}
