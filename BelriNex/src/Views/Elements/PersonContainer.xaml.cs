/*
 * Hands the Address of a PersonViewModel binding context to the AddressContainer child, at
 * construction and on later context changes.
 */
using BelriNex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonContainer : StackLayout
    {
        public PersonContainer()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates AddressContainer.
            SetBindingContext();
        }

        private void SetBindingContext()
        {
            // With no context yet, this returns before the change handler is attached.
            if (BindingContext == null)
            {
                return;
            }

            // The cast throws InvalidCastException unless the context is a PersonViewModel.
            if (((PersonViewModel) BindingContext).Address != null)
            {
                AddressContainer.BindingContext = ((PersonViewModel) BindingContext).Address;
            }

            BindingContextChanged += (sender, args) =>
            {
                // A null Address keeps AddressContainer's previous context.
                if (BindingContext == null ||
                    ((PersonViewModel) BindingContext).Address == null)
                {
                    return;
                }

                AddressContainer.BindingContext = ((PersonViewModel) BindingContext).Address;
            };
        }
    }
}
