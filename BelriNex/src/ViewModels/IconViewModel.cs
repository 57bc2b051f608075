/*
 * Describes a glyph icon together with the colours of the glyph and its surrounding frame, and
 * takes both default colours from application resources.
 */
using Xamarin.Forms;

namespace BelriNex.ViewModels
{
    public partial class IconViewModel : BaseViewModel
    {
        private string _icon;
        private Color _iconColor, _frameColor;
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

        public Color IconColor
        {
            get => _iconColor;
            set
            {
                if (_iconColor == value) return;
                _iconColor = value;
                OnPropertyChanged("IconColor");
            }
        }

        public Color FrameColor
        {
            get => _frameColor;
            set
            {
                if (_frameColor == value) return;
                _frameColor = value;
                OnPropertyChanged("FrameColor");
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so no notifications fire during construction. An
        /// object initializer that sets IconColor or FrameColor runs afterwards and overrides these
        /// defaults, as InfoViewModel does.
        /// </summary>
        public IconViewModel()
        {
            _iconColor = (Color)Application.Current.Resources["ColorAsche"];
            _frameColor = (Color)Application.Current.Resources["ColorWhite"];
        }
    }
}
