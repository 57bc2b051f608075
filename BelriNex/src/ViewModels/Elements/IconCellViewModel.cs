/*
 * Extends the base cell with a sequence of chip strings and a chip text color, and both notify on
 * change.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelriNex.ViewModels.Elements
{
    public partial class IconCellViewModel : BaseCellViewModel
    {
        public IEnumerable<string> Chips
        {
            get => _chips;
            set
            {
                // Interface-typed values compare by reference, so changing the contents of the
                // same collection, or assigning it again, raises no notification.
                if (_chips == value) return;

                _chips = value;
                OnPropertyChanged(nameof(Chips));
            }
        }

        public Color ChipTextColor
        {
            get => _chipTextColor;
            set
            {
                if (_chipTextColor == value) return;

                _chipTextColor = value;
                OnPropertyChanged(nameof(ChipTextColor));
            }
        }

        public IconCellViewModel()
        {
            // Black default is set on the field, bypassing notification.
            _chipTextColor = Color.Black;
        }

        private IEnumerable<string> _chips;
        private Color _chipTextColor;
    }
}
