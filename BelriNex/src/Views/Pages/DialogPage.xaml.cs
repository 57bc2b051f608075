/*
 * Shows a modal page with HTML text and a positive and a negative button, reports which button was
 * pressed through ButtonClickedEvent, then pops the top modal page. While visible it is registered
 * with the event service, so a privacy navigation event pushes a legal page on top of it. On
 * appearing, it closes itself at once if the permission service reports that the error report
 * setting is already set.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using BelriNex.Attributes;
using BelriNex.Services;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;
using BelriNex.Services.Permissions;
using BelriNex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DialogPage : ContentPage, IEventObserver
	{
        /// <summary>
        /// Raised before the dialog closes, with a DialogEventArgs as its argument.
        /// </summary>
        public event EventHandler ButtonClickedEvent;
        
        public static readonly BindableProperty HtmlProperty =
            BindableProperty.Create(nameof(Html), typeof(string), typeof(DialogPage));

        public string Html
        {
            get => (string) GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }

        public static readonly BindableProperty PositiveButtonLabelProperty =
            BindableProperty.Create(nameof(PositiveButtonLabel), typeof(string), typeof(DialogPage));

        public string PositiveButtonLabel
        {
            get => (string) GetValue(PositiveButtonLabelProperty);
            set => SetValue(PositiveButtonLabelProperty, value);
        }

        public static readonly BindableProperty NegativeButtonLabelProperty =
            BindableProperty.Create(nameof(NegativeButtonLabel), typeof(string), typeof(DialogPage));

        public string NegativeButtonLabel
        {
            get => (string) GetValue(NegativeButtonLabelProperty);
            set => SetValue(NegativeButtonLabelProperty, value);
        }

        /// <summary>
        /// Static, so each new DialogPage re-resolves these and replaces them for every instance.
        /// </summary>
        static IEventService _eventService;
        static IPermissionService _permission;

        public DialogPage()
		{
            _eventService = DependencyInjection.Container.Resolve<IEventService>();
            _permission = DependencyInjection.Container.Resolve<IPermissionService>();

			InitializeComponent ();
        }
        
        protected override async void OnAppearing()
        {
	        base.OnAppearing();

	        _eventService.Register(this);

	        // This check runs after registering, so an already-set permission closes the dialog
	        // without any button press.
	        var isAllowed = await _permission.IsErrorReportSendingAllowedSet();

	        if (isAllowed) CloseDialog();
        }

        protected override void OnDisappearing()
        {
            _eventService.UnRegister(this);
    
            base.OnDisappearing();
        }

        void ButtonClicked(object sender, EventArgs e)
        {
            // The button's CommandParameter must be the string "True" or "False" in any letter
            // case; anything else makes bool.Parse throw.
            var positiveButtonClicked = bool.Parse((string)((Button)sender).CommandParameter);

            ButtonClickedEvent?.Invoke(sender, new DialogEventArgs
            {
                PositiveButtonClicked = positiveButtonClicked
            });

            CloseDialog();
        }
        
        public void EventTriggered(IEvent e)
        {
	        // Matches the exact type only, so subclasses of NavigateToPrivacyPageEvent are
	        // ignored.
	        if (e.GetType() == typeof(NavigateToPrivacyPageEvent)) NavigateToPrivacy();
        }

        async void NavigateToPrivacy()
        {
	        await Navigation.PushAsync(new LegalPage()
	        {
		        Type = LegalTypes.PrivacyType
	        });
        }

        /// <summary>
        /// Fire-and-forget, so callers continue before the modal page is popped.
        /// </summary>
        async void CloseDialog()
        {
            await Task.Delay(100);
            await Navigation.PopModalAsync(false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the hardware back button cannot
            // dismiss the dialog.
            return true;
        }
    }
}
