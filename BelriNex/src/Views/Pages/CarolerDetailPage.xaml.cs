/*
 * Shows a caroler's details and lets the user call or message either the caroler or their contact
 * person. The constructor builds the XAML and binds the containers. While visible, the page is
 * registered with the inherited event service and shows a snackbar for each DisplaySnackbarEvent.
 * Button handlers pass phone numbers to the inherited Call and SendMessage.
 */
using System;
using BelriNex.Models;
using BelriNex.Services;
using BelriNex.Services.Events;
using BelriNex.ViewModels;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarolerDetailPage : PersonDetailPage<CarolerModel, CarolerViewModel>, IEventObserver
    {
        public CarolerDetailPage(CarolerModel person) : base(person)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named containers exist only after the
            // XAML is built.
            SetBindingContext();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Registering here and unregistering on disappear means only the visible page reacts
            // to events.
            _eventService.Register(this);
        }

        protected override void OnDisappearing()
        {
            _eventService.UnRegister(this);
            base.OnDisappearing();
        }

        public void EventTriggered(IEvent e)
        {
            // This is an exact type match, so subclasses of DisplaySnackbarEvent are ignored.
            if (e.GetType() == typeof(DisplaySnackbarEvent))
            {
                Snackbar.Open(((DisplaySnackbarEvent)e).DisplayMessage, string.Empty, 4000);
            }
        }

        private void SetBindingContext()
        {
            SetBaseBindingContext();
            PersonContainer.BindingContext = BindingContext;

            // When there is no contact person, its container keeps no binding of its own.
            if (BindingContext.ContactPerson != null)
            {
                ContactPersonContainer.BindingContext = BindingContext.ContactPerson;
            }
        }

        private void MessageButton_OnClicked(object sender, EventArgs e)
        {
            SendMessage(BindingContext.PhoneNumber);
        }

        private void CallButton_OnClicked(object sender, EventArgs e)
        {
            Call(BindingContext.PhoneNumber);
        }

        /// <summary>
        /// Uses the contact person's number rather than the caroler's.
        /// </summary>
        private void ContactPersonMessageButton_OnClicked(object sender, EventArgs e)
        {
            SendMessage(BindingContext.ContactPerson.PhoneNumber);
        }

        private void ContactPersonCallButton_OnClicked(object sender, EventArgs e)
        {
            Call(BindingContext.ContactPerson.PhoneNumber);
        }
    }
}
