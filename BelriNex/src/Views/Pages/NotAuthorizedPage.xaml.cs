/*
 * Modal page shown when the user is not authorized, offering either a retry or a sign-out. Both
 * buttons show a loading overlay, close the modal and tell observers that the main page's
 * authentication state changed successfully. Sign-out first calls the authentication service; if
 * that throws, only the overlay is hidden and the page stays open.
 */
using System;

using Acr.UserDialogs;

using Autofac;

using BelriNex.Services.Authentication;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;
using BelriNex.Utils;

using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotAuthorizedPage
    {
        /// <summary>
        /// These are static, so constructing any instance replaces these services for all
        /// instances.
        /// </summary>
        private static IAuthenticationService _authService;
        private static IUserDialogs _dialogs;
        private static IEventService _eventService;

        private readonly MainPage _mainPageReference;

        public NotAuthorizedPage(MainPage mainPageReference)
        {
            _authService = DependencyInjection.Container.Resolve<IAuthenticationService>();
            _dialogs = DependencyInjection.Container.Resolve<IUserDialogs>();
            _eventService = DependencyInjection.Container.Resolve<IEventService>();

            _mainPageReference = mainPageReference;

            InitializeComponent();
        }

        private async void RefreshButtonClicked(object sender, EventArgs e)
        {
            _dialogs.ShowLoading("", maskType: MaskType.Clear);

            await Navigation.PopModalAsync();
            // This is sent only after the modal has closed, and the loading overlay is not hidden
            // here.
            _eventService.NotifyObserversAuthenticationStateChanged(_mainPageReference, true, AuthenticationResult.Ok);
        }
        
        private async void LogoutButtonClicked(object sender, EventArgs e)
        {
            _dialogs.ShowLoading("", maskType: MaskType.Clear);

            try
            {
                await _authService.SignOut(this);
                await Navigation.PopModalAsync();
                _eventService.NotifyObserversAuthenticationStateChanged(_mainPageReference, true, AuthenticationResult.Ok);
            }
            catch (Exception)
            {
                _dialogs.HideLoading();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the back press to default handling rather than cancelling it.
            return false;
        }
    }
}
