using System;
using System.Resources;
using Autofac;
using BelriNex.Exceptions;
using BelriNex.Resx;
using BelriNex.Services;
using BelriNex.Services.Authentication;
using BelriNex.Services.Events;
using BelriNex.Services.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    /// <summary>
    /// Modal sign-in page. The sign-in runs with the MainPage as sender, so MainPage handles the
    /// result; this page closes when that result reports a signed-in user.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage, IEventObserver
    {
        private static IAuthenticationService _authService;
        private static IEventService _eventService;
        private static IErrorHandler _errorHandler;
        private readonly ResourceManager _rm = new ResourceManager(typeof(AppResources));
        private readonly MainPage _mainPageReference;

        public LoginPage(MainPage mainPageReference, string message)
        {
            _authService = DependencyInjection.Container.Resolve<IAuthenticationService>();
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
            _errorHandler = DependencyInjection.Container.Resolve<IErrorHandler>();
            _mainPageReference = mainPageReference;

            InitializeComponent();
            // The images are embedded resources named by the App.xaml keys.
            SplashImage.Source = ImageSource.FromResource(GetResourceString("ImageLoginSplash"), typeof(LoginPage).Assembly);
            LogoImage.Source = ImageSource.FromResource(GetResourceString("ImageLoginLogo"), typeof(LoginPage).Assembly);
            ShowMessage(message);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _eventService.Register(this);
        }

        protected override void OnDisappearing()
        {
            _eventService.UnRegister(this);
            base.OnDisappearing();
        }

        public async void EventTriggered(IEvent e)
        {
            if (e is AuthenticationStateEvent authenticationEvent && authenticationEvent.Sender == _mainPageReference &&
                authenticationEvent.AuthenticationState)
            {
                await Navigation.PopModalAsync();
            }
        }

        private async void LoginButton_OnClicked(object sender, EventArgs e)
        {
            // Warnings are shown with the texts MainPage uses when a sign-in ends without a user;
            // any other failure (e.g. the sign-in service cannot be reached) is an error alert and
            // the page stays open for another try.
            try
            {
                await _authService.Authenticate(_mainPageReference);
            }
            catch (NoInternetConnectionException)
            {
                ShowMessage(_rm.GetString("WarningLogoutStart") + _rm.GetString("WarningLogoutReasonNoInternet"));
            }
            catch (AuthenticationFailureException)
            {
                ShowMessage(_rm.GetString("WarningLogoutStart") + _rm.GetString("WarningLogoutReasonCanceled"));
            }
            catch (Exception ex)
            {
                await _errorHandler.HandleException(ex, _rm.GetString("ErrorLoginUnspecific"));
            }
        }

        private void ShowMessage(string message)
        {
            MessageLabel.Text = message;
            MessageLabel.IsVisible = !string.IsNullOrEmpty(message);
        }

        private static string GetResourceString(string key)
        {
            object value = Application.Current.Resources[key];
            return value is OnPlatform<string> onPlatform ? (string) onPlatform : (string) value;
        }

        protected override bool OnBackButtonPressed()
        {
            // The page only closes after a successful sign-in.
            return true;
        }
    }
}
