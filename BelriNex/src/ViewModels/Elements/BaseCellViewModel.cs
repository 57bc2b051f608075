/*
 * Holds the bindable state shared by list-cell view models: an icon, a title, several colors and
 * whether the separator shows. Each setter returns early when the new value equals the current
 * one. Otherwise it stores the value and raises a change notification through the base view
 * model's OnPropertyChanged, so bound views refresh only on real changes.
 */
using Xamarin.Forms;

namespace BelriNex.ViewModels.Elements
{
    public partial class BaseCellViewModel : BaseViewModel
    {
        public IconViewModel Icon
        {
            get => _icon;
            set
            {
                if (_icon == value) return;

                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                // String equality compares content, so assigning an equal but separate string
                // raises no notification.
                if (_title == value) return;

                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public Color TitleColor
        {
            get => _titleColor;
            set
            {
                // Xamarin.Forms Color is a struct compared by its components, so setting an
                // identical color is a no-op.
                if (_titleColor == value) return;

                _titleColor = value;
                OnPropertyChanged(nameof(TitleColor));
            }
        }

        public Color SeparatorColor
        {
            get => _separatorColor;
            set
            {
                if (_separatorColor == value) return;

                _separatorColor = value;
                OnPropertyChanged(nameof(SeparatorColor));
            }
        }

        public bool IsSeparatorVisible
        {
            get => _isSeparatorVisible;
            set
            {
                if (_isSeparatorVisible == value) return;

                _isSeparatorVisible = value;
                OnPropertyChanged(nameof(IsSeparatorVisible));
            }
        }

        public Color ButtonColor
        {
            get => _buttonColor;
            set
            {
                if (_buttonColor == value) return;

                _buttonColor = value;
                OnPropertyChanged(nameof(ButtonColor));
            }
        }

        /// <summary>
        /// Defaults are written to the fields directly, so constructing a cell raises no change
        /// notifications. SeparatorColor keeps its default struct value.
        /// </summary>
        public BaseCellViewModel()
        {
            _titleColor = Color.Black;
            _isSeparatorVisible = true;
            _buttonColor = Color.Black;
        }

        private IconViewModel _icon;
        private string _title;
        private bool _isSeparatorVisible;
        private Color _titleColor, _separatorColor, _buttonColor;
    }
}
