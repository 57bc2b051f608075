/*
 * Information page model combining the campaign centre's address and map position, a contact
 * person and a map-visibility flag. Four icon models are built once in the constructor and exposed
 * read-only. IsEmpty and DisplayShowMapButton are derived from the stored values on each read.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace BelriNex.ViewModels
{
    public class InfoViewModel : BaseViewModel
    {
        private AddressViewModel _campaignCentre;
        public AddressViewModel CampaignCentre
        {
            get => _campaignCentre;
            set
            {
                if (_campaignCentre == value) return;
                _campaignCentre = value;
                OnPropertyChanged("CampaignCentre");
            }
        }

        /// <summary>
        /// Position is a struct, so an unset location is (0, 0), which DisplayShowMapButton treats
        /// as no location.
        /// </summary>
        private Position _campaignCentreLocation;
        public Position CampaignCentreLocation
        {
            get => _campaignCentreLocation;
            set
            {
                if (_campaignCentreLocation == value) return;
                _campaignCentreLocation = value;
                OnPropertyChanged("CampaignCentreLocation");
            }
        }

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

        private bool _mapVisible;
        public bool MapVisible
        {
            get => _mapVisible;
            set
            {
                if (_mapVisible == value) return;
                _mapVisible = value;
                OnPropertyChanged("MapVisible");
            }
        }

        /// <summary>
        /// Empty only when both parts are missing or empty. The address check uses
        /// AddressViewModel.IsEmpty, so a centre with only a town still counts as empty.
        /// </summary>
        public bool IsEmpty => (CampaignCentre == null || CampaignCentre.IsEmpty) && (ContactPerson == null || ContactPerson.IsEmpty);

        private IconViewModel _markerIcon;
        public IconViewModel MarkerIcon => _markerIcon;

        private IconViewModel _noMarkerIcon;
        public IconViewModel NoMarkerIcon => _noMarkerIcon;

        private IconViewModel _threeDotsIcon;
        public IconViewModel ThreeDotsIcon => _threeDotsIcon;

        private IconViewModel _checkIcon;
        public IconViewModel CheckIcon => _checkIcon;

        /// <summary>
        /// Hides the button only for exactly (0, 0); any other coordinate, even one close to zero,
        /// shows it.
        /// </summary>
        public bool DisplayShowMapButton => CampaignCentreLocation != new Position(0d, 0d);

        public InfoViewModel()
        {
            // Each icon keeps IconViewModel's default glyph colour from "ColorAsche" and only
            // changes the frame colour, except the next one, which also sets the glyph colour to
            // "ColorAscheOpaque".
            _markerIcon = new IconViewModel
            {
                Icon = "\uE902",
                FrameColor = (Color)Application.Current.Resources["ColorLightWhite"]
            };

            _noMarkerIcon = new IconViewModel
            {
                Icon = "\uE901",
                FrameColor = (Color)Application.Current.Resources["ColorLightWhite"],
                IconColor = (Color)Application.Current.Resources["ColorAscheOpaque"]
            };

            _threeDotsIcon = new IconViewModel
            {
                Icon = "\uE90B",
                FrameColor = (Color)Application.Current.Resources["ColorLightWhite"]
            };

            _checkIcon = new IconViewModel
            {
                Icon = "\uE908",
                FrameColor = (Color)Application.Current.Resources["ColorLightWhite"]
            };
        }
    }
}
