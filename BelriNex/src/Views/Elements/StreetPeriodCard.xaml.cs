/*
 * Relays a tap from the inner street item to ItemTapped subscribers, pairing the tapped item's Id
 * with this card's own view-model Id as the parent.
 */
using System;
using BelriNex.Attributes;
using BelriNex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NavigationEventArgs = BelriNex.Attributes.NavigationEventArgs;


namespace BelriNex.Views.Elements
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StreetPeriodCard : ContentView
	{
        public event EventHandler ItemTapped;

		public StreetPeriodCard ()
		{
			InitializeComponent ();
		}

        private void StreetItem_OnItemTapped(object sender, EventArgs e)
        {
            // Null args carry no item Id, so no event is raised.
            if (e == null)
            {
                return;
            }

            // Both casts throw unless BindingContext is a BaseViewModel and e is a
            // NavigationEventArgs.
            ItemTapped?.Invoke(this, new ParentNavigationEventArgs()
            {
                ParentId = ((BaseViewModel)BindingContext).Id,
                Id = ((NavigationEventArgs)e).Id
            });
        }
    }
}
