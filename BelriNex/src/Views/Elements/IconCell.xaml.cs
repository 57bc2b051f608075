/*
 * Shows a cell whose icon and row of chips follow an IconCellViewModel. Each time the binding
 * context changes, the chip row is rebuilt from the view model's strings and the icon view is
 * rebound to its Icon.
 */
using BelriNex.ViewModels.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconCell : BaseCell
    {
        public IconCell()
        {
            InitializeComponent();
            SetBindingContext();
        }

        private void SetBindingContext()
        {
            Icon.BindingContext = ((IconCellViewModel) BindingContext).Icon;
            BindingContextChanged += (sender, args) =>
            {
                AddChips();
                Icon.BindingContext = ((IconCellViewModel) BindingContext).Icon;
            };
        }

        private void AddChips()
        {
            // Clearing first stops chips from an earlier binding context from piling up. If the
            // context is not an IconCellViewModel, or its Chips is null, the row stays empty.
            ChipLayout.Children.Clear();
            if (!(BindingContext is IconCellViewModel bindingContext) || bindingContext.Chips == null)
            {
                return;
            }

            foreach (string chip in bindingContext.Chips)
            {
                ChipLayout.Children.Add(new Chip
                {
                    Text = chip,
                    TextColor = bindingContext.ChipTextColor
                });
            }
        }
    }
}
