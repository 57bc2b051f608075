/*
 * Holds one postal address as four bindable strings; each setter ignores an equal value and
 * otherwise raises a change notification under the property's own name. Two read-only properties
 * join the parts into display lines. IsEmpty judges the address by street and house number alone.
 * FontSize and FontFamily carry display settings alongside the data, and FontSize is seeded from
 * the application's resources when the object is built.
 */
using Xamarin.Forms;

namespace BelriNex.ViewModels
{
    public class AddressViewModel : BaseViewModel
    {
        private string _street;
        private string _houseNumber;
        private string _postalCode;
        private string _town;

        public string Street
        {
            get { return _street; }
            set
            {
                if (_street == value)
                {
                    return;
                }

                _street = value;
                OnPropertyChanged("Street");
            }
        }

        public string HouseNumber
        {
            get { return _houseNumber; }
            set
            {
                if (_houseNumber == value)
                {
                    return;
                }

                _houseNumber = value;
                OnPropertyChanged("HouseNumber");
            }
        }

        public string PostalCode
        {
            get { return _postalCode; }
            set
            {
                if (_postalCode == value)
                {
                    return;
                }

                _postalCode = value;
                OnPropertyChanged("PostalCode");
            }
        }

        public string Town
        {
            get { return _town; }
            set
            {
                if (_town == value)
                {
                    return;
                }

                _town = value;
                OnPropertyChanged("Town");
            }
        }

        /// <summary>
        /// Built on each read with one space between the parts, so "Elm Road" and "12" give "Elm
        /// Road 12", and a missing house number leaves a trailing space.
        /// </summary>
        public string StreetAndHouseNumber
        {
            get => $"{Street} {HouseNumber}";
        }

        public string PostalCodeAndTown
        {
            get => $"{PostalCode} {Town}";
        }
        /// <summary>
        /// This field initializer runs at construction, so Application.Current must exist and hold
        /// a "FontSizeDefault" entry of type OnPlatform&lt;double&gt;, which converts to the
        /// current platform's double; otherwise building the view model throws.
        /// </summary>
        private double _fontSize = (OnPlatform<double>)Application.Current.Resources["FontSizeDefault"];

        public double FontSize
        {
            get => _fontSize;
            set
            {
                if (_fontSize == value) return;
                _fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        private string _fontFamily = "SansSerif";

        public string FontFamily
        {
            get => _fontFamily;
            set
            {
                if (_fontFamily == value) return;
                _fontFamily = value;
                OnPropertyChanged("FontFamily");
            }
        }

        /// <summary>
        /// PostalCode and Town are ignored, so an address with only a town still counts as empty;
        /// PersonViewModel and InfoViewModel rely on this check.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(Street) && string.IsNullOrWhiteSpace(HouseNumber);
    }
}
