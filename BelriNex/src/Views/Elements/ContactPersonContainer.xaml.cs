/*
 * Builds a StackLayout from compiled XAML and binds its AddressContainer child to the Address of
 * the PersonViewModel used as binding context.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriNex.ViewModels;

namespace BelriNex.Views.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPersonContainer : StackLayout
    {
        public ContactPersonContainer()
        {
            InitializeComponent();
            SetBindingContext();
        }

        void SetBindingContext()
        {
            // With no context yet, the method exits before attaching the change handler below.
            if (this.BindingContext == null)
            {
                return;
            }
            // Any context other than a PersonViewModel makes this cast throw.
            this.AddressContainer.BindingContext = ((PersonViewModel)this.BindingContext).Address;
            BindingContextChanged += (sender, args) =>
                this.AddressContainer.BindingContext = ((PersonViewModel)this.BindingContext).Address;
        }
    }
}
