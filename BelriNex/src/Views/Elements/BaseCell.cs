/*
 * Turns a button click or a tap gesture into one ItemTapped event carrying the bound view model's
 * Id, so subscribers handle both inputs alike.
 */
using System;
using BelriNex.Attributes;
using BelriNex.ViewModels.Elements;
using Xamarin.Forms;
using NavigationEventArgs = BelriNex.Attributes.NavigationEventArgs;

namespace BelriNex.Views.Elements
{
    public class BaseCell : ContentView
    {
        public event EventHandler ItemTapped;

        protected void Button_OnClicked(object sender, EventArgs e)
        {
            // BindingContext must already be a BaseCellViewModel, or the cast throws.
            ItemTapped?.Invoke(this, new NavigationEventArgs {Id = ((BaseCellViewModel) BindingContext).Id});
        }

        protected void OnTapped(object sender, EventArgs e)
        {
            ItemTapped?.Invoke(this, new NavigationEventArgs {Id = ((BaseCellViewModel) BindingContext).Id});
        }
    }
}
